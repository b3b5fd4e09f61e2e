/*
 * Draws a reticle for the primary XR hand and drives world highlighting from the same ray. Each
 * frame, the primary controller's current hit becomes an IReticleInfo that sets the reticle's
 * visibility, distance-based scale, icon and colour. A highlight change is dispatched for the hit
 * object, or cleared when nothing is hit. While a tour plays, each skip-transaction event shows a
 * cross icon for half a second and pauses the per-frame update. Role changes from PrimaryInput
 * move the reticle to the new primary and hide the other hand's.
 */
using Core.TourBuilder;
using Domain.UseCases.CoreCases;
using System;
using UiKit.Base;
using UiKit.Reticle;
using UiKit.Utils;
using UiKit.WorldHighlighting;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.VR
{
	[DefaultExecutionOrder(-100)]
	public class ReticleVRView : MonoBehaviour
	{
		[Serializable]
		public class Controller
		{
			[SerializeField] private VelvovexRayInteractor rayInteractor;

			[SerializeField] private Transform reticle;
			[SerializeField] private Material reticleMaterial;

			[SerializeField] Texture2D regularIcon;
			[SerializeField] Texture2D crossIcon;

			CameraMarker cameraMarker;
			WorldHighlightingPresenter highlightingPresenter;

			ReticleType type = ReticleType.regular;
			IReticleInfo reticleInfo;

			readonly IReticleInfo reticleCross = new ReticleInfoCross();

			/// <summary>
			/// Must run before GetReticleInfo or Render, because both dereference these references.
			/// </summary>
			public void Init(CameraMarker cameraMarker, WorldHighlightingPresenter highlightingPresenter)
			{
				this.cameraMarker = cameraMarker;
				this.highlightingPresenter = highlightingPresenter;
			}

			public IReticleInfo GetReticleInfo()
			{
				if (rayInteractor.TryGetCurrentRaycast(out var raycastHit, out var _, out var uiRaycastHit, out var _, out var _))
				{
					// A UI hit wins when there is no 3D hit or when it is strictly nearer; on a
					// tie the 3D hit is used.
					if (uiRaycastHit != null && (raycastHit == null || uiRaycastHit.Value.distance < raycastHit.Value.distance))
					{
						highlightingPresenter.Dispatch(new WorldHighlightingIntent.ChangeHighlighting(uiRaycastHit.Value.gameObject, uiRaycastHit.Value.worldPosition, uiRaycastHit.Value.worldNormal));

						IReticleInfo uiReticleInfo = null;

						if (uiRaycastHit.Value.gameObject != null)
							uiReticleInfo = uiRaycastHit.Value.gameObject.GetComponent<IReticleInfo>();

						// Objects without their own IReticleInfo get the default UI info.
						if (uiReticleInfo == null)
							uiReticleInfo = ReticleInfoDefaultUI.ReticleDefault;

						return uiReticleInfo;
					}
					else
					{
						if (raycastHit != null)
						{
							if (raycastHit.Value.transform != null)
							{
								highlightingPresenter.Dispatch(new WorldHighlightingIntent.ChangeHighlighting(raycastHit.Value.transform.gameObject, raycastHit.Value.point, raycastHit.Value.normal));

								IReticleInfo reticleInfo = null;

								if (raycastHit.Value.transform != null)
									reticleInfo = raycastHit.Value.transform.gameObject.GetComponent<IReticleInfo>();

								if (reticleInfo == null)
									reticleInfo = ReticleInfoDefault.ReticleDefault;

								return reticleInfo;
							}
						}
					}
				}

				// Reached when nothing is hit or the 3D hit has no transform. Highlighting is
				// cleared, and the null result hides the reticle.
				highlightingPresenter.Dispatch(new WorldHighlightingIntent.ChangeHighlighting());
				return null;
			}

			public void SetState(IReticleInfo reticleInfo)
			{
				this.reticleInfo = reticleInfo;

				Render();
			}

			public void SetState(ReticleType type)
			{
				this.type = type;

				Render();
			}

			void Render()
			{
				if (reticleInfo == null)
				{
					reticle.gameObject.SetActive(false);
					return;
				}

				reticle.gameObject.SetActive(true);

				// The scale depends on the distance from the central eye to the reticle's current
				// position, and the reticle info computes it.
				var distance = Vector3.Distance(cameraMarker.CentralEyePosition.position, reticle.position);
				reticle.localScale = reticleInfo.Scale(distance) * Vector3.one;

				// The cross overrides both icon and colour, so the hit's info then only decides
				// visibility and scale.
				if (type == ReticleType.cross)
				{
					reticleMaterial.SetTexture(MainTexHandle, crossIcon);
					reticleMaterial.SetColor(ColorHandle, reticleCross.Color);
				}
				else
				{
					reticleMaterial.SetTexture(MainTexHandle, regularIcon);
					reticleMaterial.SetColor(ColorHandle, reticleInfo.Color);
				}
			}
		}

		[SerializeField] PrimaryInput primaryInput;

		[SerializeField] Controller left;
		[SerializeField] Controller right;

		Controller primary;

		[Inject] GetLaunchedTour getLaunchedTour;
		[Inject] CameraMarker cameraMarker;
		[Inject] WorldHighlightingPresenter highlightingPresenter;

		/// <summary>
		/// Seconds left to show the cross. While this is positive, Update only counts down and
		/// skips the reticle and highlight refresh.
		/// </summary>
		float waitTimeToUpdate = -1;
		CompositeDisposable disposable = new CompositeDisposable();

		const float crossDurationInSeconds = 0.5f;

		private static readonly int MainTexHandle = Shader.PropertyToID("_MainTex");
		private static readonly int ColorHandle = Shader.PropertyToID("_Color");

		void Awake()
		{
			left.Init(cameraMarker, highlightingPresenter);
			right.Init(cameraMarker, highlightingPresenter);

			getLaunchedTour.Observe().Subscribe((status) =>
			{
				if (status is Domain.Entities.TourLaunchStatus.Playing playingStatus)
				{
					// Tour-scoped subscriptions are collected here and dropped together when the
					// tour stops.
					playingStatus.TourObject.SkipTransactionObservable.Subscribe(SkipTransaction)
						.AddTo(disposable);
				}

				if (status is Domain.Entities.TourLaunchStatus.Stopping stoppingStatus)
				{
					disposable.Clear();
				}
			}).AddTo(this);
			// Also ties the tour-scoped subscriptions to this component's lifetime.
			disposable.AddTo(this);

			primaryInput.LeftControllerStatusAsObservable().Subscribe(LeftControllerStatus);
			primaryInput.RightControllerStatusAsObservable().Subscribe(RightControllerStatus);
		}

		private void SkipTransaction(Core.TourBuilder.TourPoint obj)
		{
			// With no primary hand the skip event is ignored and no cross is shown.
			if (primary is not null)
			{
				primary.SetState(ReticleType.cross);
				waitTimeToUpdate = crossDurationInSeconds;
			}
		}

		void SetRegularTexture()
		{
			left.SetState(ReticleType.regular);
			right.SetState(ReticleType.regular);
		}

		private void RightControllerStatus(PrimaryInput.ControllerStatus status)
		{
			// A new primary cancels any running cross, resets both reticles to the regular icon and
			// hides the other hand's.
			if (status == PrimaryInput.ControllerStatus.primary)
			{
				SetRegularTexture();
				waitTimeToUpdate = -1;
				left.SetState(null);
				primary = right;
			}
			else
			{
				// If this hand loses primary, its reticle is hidden. Events for a hand that was
				// not primary change nothing.
				if (primary == right)
				{
					primary = null;
					right.SetState(null);
				}
			}
		}

		private void LeftControllerStatus(PrimaryInput.ControllerStatus status)
		{
			if (status == PrimaryInput.ControllerStatus.primary)
			{
				SetRegularTexture();
				waitTimeToUpdate = -1;
				right.SetState(null);
				primary = left;
			}
			else
			{
				if (primary == left)
				{
					primary = null;
					left.SetState(null);
				}
			}
		}

		private void Update()
		{
			// With 0.2 s frames the timer goes 0.5, 0.3, 0.1, -0.1, so the regular icon returns on
			// the third frame. During those frames GetReticleInfo is not called, so highlighting
			// is not refreshed.
			if (waitTimeToUpdate > 0)
			{
				waitTimeToUpdate -= Time.deltaTime;

				if (waitTimeToUpdate < 0)
				{
					SetRegularTexture();
				}
				return;
			}

			if (primary != null)
			{
				var reticleInfo = primary.GetReticleInfo();
				primary.SetState(reticleInfo);
			}
		}
	}
}
