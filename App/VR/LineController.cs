/*
 * Colours and enables each hand's XR ray according to its role from PrimaryInput, so only the
 * primary hand raycasts against any layer. Each frame, the primary hand's current hit is resolved
 * to an IReticleInfo, and that info's gradient becomes the valid-line colour. Execution order -100
 * runs this before default scripts.
 */
using System;
using UiKit.Reticle;
using UniRx;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace App.VR
{
	[DefaultExecutionOrder(-100)]
	public class LineController : MonoBehaviour
	{
		[Serializable]
		public class Controller
		{
			[SerializeField] private VelvovexRayInteractor VelvovexRayInteractor;
			[SerializeField] private XRInteractorLineVisual lineVisual;
			[SerializeField] private MeshRenderer mesh;

			public IReticleInfo GetTargetInfo()
			{
				if (VelvovexRayInteractor.TryGetCurrentRaycast(out var raycastHit, out var _, out var uiRaycastHit, out var _, out var _))
				{
					// The UI hit wins when there is no 3D hit or when it is strictly nearer. On
					// equal distances the 3D hit is used.
					if (uiRaycastHit != null && (raycastHit == null || uiRaycastHit.Value.distance < raycastHit.Value.distance))
					{
						IReticleInfo uiReticleInfo = null;

						if (uiRaycastHit.Value.gameObject != null)
							uiReticleInfo = uiRaycastHit.Value.gameObject.GetComponent<IReticleInfo>();

						// UI targets without their own IReticleInfo get a newly allocated default
						// UI info on every call.
						if (uiReticleInfo == null)
							return new ReticleInfoDefaultUI();

						return uiReticleInfo;
					}

					if (raycastHit != null)
					{
						IReticleInfo reticleInfo = null;

						if (raycastHit.Value.transform != null)
							reticleInfo = raycastHit.Value.transform.gameObject.GetComponent<IReticleInfo>();

						if (reticleInfo == null)
							return new ReticleInfoDefault();

						return reticleInfo;
					}
				}

				// Null means nothing was hit, and Update then falls back to the primary gradient.
				return null;
			}

			public void ChangeStatus(PrimaryInput.ControllerStatus status)
			{
				if (status == PrimaryInput.ControllerStatus.primary)
				{
					// For the primary hand only the invalid gradient is set here, because Update
					// rewrites the valid gradient every frame.
					lineVisual.invalidColorGradient = GardientPrimary;
				}
				else
				{
					lineVisual.invalidColorGradient = GardientNotPrimary;
					lineVisual.validColorGradient = GardientNotPrimary;
				}

				if (status == PrimaryInput.ControllerStatus.disconnected)
				{
					mesh.enabled = false;
					// A mask of 0 makes the ray hit no layers and -1 sets every layer bit, so only
					// the primary hand can hit anything.
					VelvovexRayInteractor.raycastMask = 0;

				}
				else if (status == PrimaryInput.ControllerStatus.primary)
				{
					mesh.enabled = true;
					VelvovexRayInteractor.raycastMask = -1;
				}
				else
				{
					mesh.enabled = true;
					VelvovexRayInteractor.raycastMask = 0;
				}
			}

			public void SetValidColorGradient(Gradient gradient)
			{
				lineVisual.validColorGradient = gradient;
			}
		}

		[SerializeField] PrimaryInput primaryInput;

		[SerializeField] Controller left;
		[SerializeField] Controller right;

		protected static readonly Gradient GardientNotPrimary = ReticleInfo.GradientClear;
		protected static readonly Gradient GardientPrimary = ReticleInfo.GradientGreen;

		Controller primary;

		// Action

		private void RightControllerStatus(PrimaryInput.ControllerStatus status)
		{
			if (status == PrimaryInput.ControllerStatus.primary)
			{
				primary = right;
			}
			else
			{
				// Primary is cleared only if this hand held it, so a status event for the
				// non-primary hand cannot drop the other hand's role.
				if(primary == right)
					primary = null;
			}

			right.ChangeStatus(status);
		}

		private void LeftControllerStatus(PrimaryInput.ControllerStatus status)
		{
			if (status == PrimaryInput.ControllerStatus.primary)
			{
				primary = left;

			}
			else
			{
				if (primary == left)
					primary = null;
			}

			left.ChangeStatus(status);
		}

		// MonoBehaviour

		void Awake()
		{
			// Both controllers start reset, until their first status event.
			left.ChangeStatus(PrimaryInput.ControllerStatus.disconnected);
			right.ChangeStatus(PrimaryInput.ControllerStatus.disconnected);

			primaryInput.LeftControllerStatusAsObservable().Subscribe(LeftControllerStatus);
			primaryInput.RightControllerStatusAsObservable().Subscribe(RightControllerStatus);
		}

		private void Update()
		{
			if(primary != null)
			{
				var targetInfo = primary.GetTargetInfo();
				primary.SetValidColorGradient(targetInfo?.Gradient ?? GardientPrimary);
			}
		}
	}
}
