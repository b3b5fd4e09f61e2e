using UnityEngine;

namespace UiKit.Utils
{
	/// <summary>
	/// Marks the scene's cameras: the flat-screen one, the headset one and the point between the eyes.
	/// </summary>
	public class CameraMarker : MonoBehaviour
	{
		[SerializeField] private Camera mainCamera;
		[SerializeField] private Camera vrCamera;
		[SerializeField] private Transform centralEyePosition;

		public Camera Camera => mainCamera;
		public Camera VRCamera => vrCamera;
		public Transform CentralEyePosition => centralEyePosition;
	}
}
