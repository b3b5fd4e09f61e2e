/*
 * Extends XRController so that, when the tracked pose driver is rotation-only, the controller's
 * local position is set from the device position relative to the centre eye. The override runs in
 * Update, LateUpdate and before render, so it is reapplied after each of those points. Execution
 * order -300 runs its Update early.
 */
using UnityEngine;
using UnityEngine.SpatialTracking;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit;

namespace App.VR
{
	[DefaultExecutionOrder(-300)]
	public class VelvovexXRController : XRController
	{
		[SerializeField] private TrackedPoseDriver trackedPoseDriver;

		private InputDevice _headInputDevice;

		private InputDevice HeadInputDevice
		{
			get
			{
				// The centre-eye device is looked up again only while the cached one is invalid.
				if (!_headInputDevice.isValid)
					return _headInputDevice = InputDevices.GetDeviceAtXRNode(XRNode.CenterEye);
				return _headInputDevice;
			}
		}

		public Vector3 Position { get; private set; }

		protected override void OnBeforeRender()
		{
			base.OnBeforeRender();
			UpdateTrackingInputOverride();
		}

		private void LateUpdate()
		{
			UpdateTrackingInputOverride();
		}

		private void Update()
		{
			base.Update();
			UpdateTrackingInputOverride();
		}

		public void UpdateTrackingInputOverride()
		{
			if (trackedPoseDriver == null || trackedPoseDriver.trackingType != TrackedPoseDriver.TrackingType.RotationOnly)
				return;

			if (!inputDevice.TryGetFeatureValue(CommonUsages.devicePosition, out Vector3 position))
				return;

			// The offset is relative to the head: a device at (0.2, 1.1, 0.3) with the eye at (0,
			// 1.5, 0) gives (0.2, -0.4, 0.3). Without a head position nothing is written.
			if (HeadInputDevice.TryGetFeatureValue(CommonUsages.centerEyePosition, out Vector3 headPosition))
			{
				Position = position - headPosition;
				transform.localPosition = Position;
			}
		}
	}
}
