using UnityEngine;

namespace UiKit.Utils
{
	/// <summary>
	/// Pins its rect to a bottom corner of the parent's rect.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class BottomAlign : MonoBehaviour
	{
		public void BottomLeftAlign2()
		{
			Align(Vector2.zero);
		}

		public void BottomRightAlign2()
		{
			Align(Vector2.right);
		}

		private void Align(Vector2 corner)
		{
			var rect = (RectTransform)transform;
			rect.anchorMin = corner;
			rect.anchorMax = corner;
			rect.pivot = corner;
			rect.anchoredPosition = Vector2.zero;
		}
	}
}
