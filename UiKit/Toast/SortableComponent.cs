/*
 * Slides a RectTransform toward a target anchored position by a fixed step each frame.
 * SetTargetAnchoredPosition starts the motion, and SetAnchoredPosition jumps to a position at once
 * and stops it.
 */
using UnityEngine;

namespace UiKit.Toast
{
	public class SortableComponent : MonoBehaviour
	{
		[SerializeField] 
		private int moveTowardsMaxDelta = 20;
		private const float SqrMagnitudeTolerance = 0.01f;
		
		[SerializeField] 
		private RectTransform self;
		
		private Vector2 targetAnchoredPosition;
		private bool dirtyFlag;

		

		public void SetTargetAnchoredPosition(Vector2 target)
		{
			targetAnchoredPosition = target;
			dirtyFlag = true;
		}

		public void SetAnchoredPosition(Vector2 value)
		{
			self.anchoredPosition = value;
			dirtyFlag = false;
		}

		public void Update()
		{
			if (!dirtyFlag)
				return;
			
			// The step is in anchored units per Update and is not scaled by frame time: from (0,0)
			// to (0,50) with delta 20, the frames reach 20, 40, then 50.
			self.anchoredPosition = Vector2.MoveTowards(self.anchoredPosition, targetAnchoredPosition, moveTowardsMaxDelta);
			
			// Within 0.1 units the motion stops until a new target is set.
			if ((self.anchoredPosition - targetAnchoredPosition).sqrMagnitude < SqrMagnitudeTolerance)
				dirtyFlag = false;
		}
	}
}
