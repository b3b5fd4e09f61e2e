using UnityEngine;

namespace UiKit.Utils
{
	/// <summary>
	/// Moves its object under another parent.
	/// </summary>
	public class Attacher : MonoBehaviour
	{
		/// <summary>
		/// With worldPositionStays the object keeps its place in the world; without it, it keeps its local pose
		/// and moves with the new parent.
		/// </summary>
		public void AttachTo(Transform parent, bool worldPositionStays = true)
		{
			transform.SetParent(parent, worldPositionStays);
		}
	}
}
