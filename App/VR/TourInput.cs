/*
 * Turns VR controller input into tour commands while a tour is playing. Subscribe runs once and
 * watches the launched-tour status, capturing or releasing the tour, its regular and optional
 * dollhouse modules, and the rig. It also sends trigger presses to PressDown, which passes a ray
 * hit to a clickable collider or to the tour as a point. Each frame, Update runs minimap
 * show/hide, edge-triggered step moves and azimuth rotation.
 */
using System;
using Core;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Core.TourModules.DollhouseModule;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Utils;
using UiKit.ExitTour;
using UiKit.MinimapMarker;
using UiKit.Reticle;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Zenject;

namespace App.VR
{
	/// <summary>
    /// On this side, inputs are written in the actual <c>Tour</c> resource
    /// </summary>
    public class TourInput : MonoBehaviour
    {
        /// <summary>
        /// Emits the hand anchor to attach the minimap to and whether it is the right hand, once
        /// per press while no minimap is shown.
        /// </summary>
        private Subject<(Transform attachMinimap, bool isRight)> attachMinimap = new Subject<(Transform attachMinimap, bool isRight)>();

        public IObservable<(Transform attachMinimap, bool isRight)> AttachMinimap() => attachMinimap;

        private Subject<Vector2> hideMinimap = new Subject<Vector2>();

        /// <summary>
        /// One hide stream: marker interactor positions merged with the Vector2.zero this class
        /// sends when the shown side's button is released.
        /// </summary>
        public IObservable<Vector2> HideMinimap() =>
            Observable.Merge(minimapMarkerInteractor.PositionAsObservable(), hideMinimap);

        [SerializeField] private Transform rig;
        [SerializeField] private PrimaryInput primaryInput;
        [SerializeField] private InputActionReference actionRotationTour;
        [SerializeField] private InputActionReference actionMoveTour;
        [SerializeField] private InputActionReference actionLeftMinimapTour;
        [SerializeField] private InputActionReference actionRightMinimapTour;
        [SerializeField] private Transform attachMinimapLeft;
        [SerializeField] private Transform attachMinimapRight;

        [Inject] private GetLaunchedTour getLaunchedTour;
        [Inject] private UiKit.ExitTour.ExitTourPresenter exitTourPresenter;
        
        private ITourObject tourObject;
        private RegularModule regularModule;
        private DollhouseModule dollModule;

        /// <summary>
        /// True after a Playing status and false after Stopping; with the tourObject null check it
        /// gates Update and PressDown.
        /// </summary>
        private bool shouldUpdate;

        /// <summary>
        /// An axis counts as pressed only beyond ±0.6; for example x = -0.7 presses left, while
        /// -0.5 releases it.
        /// </summary>
        private const float TouchpadClickThreshold = 0.6f;
        
        /// <summary>
        /// Per-direction latches that stay true while the axis is past the threshold, so each push
        /// sends one step; UpdateAzimuth skips rotation while any is set.
        /// </summary>
        private bool back;
        private bool forward;
        private bool right;
        private bool left;
        private bool shouldCalculateAzimuth;
        private int clockwiseRotation;
        private float clockwiseRotationTime;
        private bool wasSubscribe;

        private bool showMinimapLeft;
        private bool showMinimapRight;
        [Inject] private IMinimapMarkerInteractor minimapMarkerInteractor;

        private void Start()
        {
            Subscribe();
        }

        private void OnDisable()
        {
            Subscribe();
        }

        private void Subscribe()
        {
            // The subscriptions are not kept or disposed, so this flag stops a second call from
            // adding duplicate handlers.
            if (wasSubscribe) return;
            wasSubscribe = true;
            
            getLaunchedTour
                .Observe()
                .Subscribe(status =>
                {
                    if (status is TourLaunchStatus.Playing statusPlaying)
                    {
                        // The regular module is fetched directly, while the dollhouse module may
                        // stay null. Minimap flags reset so the next button press sends a fresh
                        // attach.
                        tourObject = statusPlaying.TourObject;
                        regularModule = tourObject.GetModule<RegularModule>();
                        tourObject.TryGetModule(out dollModule);
                        shouldUpdate = true;
                        showMinimapLeft = false;
                        showMinimapRight = false;
                        shouldCalculateAzimuth = Configuration.Value<bool>(Cfg.UseAzimuth);
                        tourObject.RealSpectator.AttachToMe(rig);
                    }

                    if (status is TourLaunchStatus.Stopping)
                    {
                        // Dropping the tour references stops Update and PressDown; the rig is
                        // detached and reset to the origin with no rotation.
                        tourObject = null;
                        regularModule = null;
                        dollModule = null;
                        shouldUpdate = false;
                        rig.transform.parent = null;
                        rig.transform.position = Vector3.zero;
                        rig.transform.rotation = Quaternion.identity;
                    }
                });
            
            primaryInput
                .IsDownAsObservable()
                .Where(isDown => isDown)
                .Subscribe(PressDown);
        }

        /// <summary>
        /// A press of the primary hand's trigger: IsDownAsObservable emits true on the frame it goes
        /// down and false on the next, which is no click.
        /// </summary>
        private void PressDown(bool obj)
        {
            if (!shouldUpdate || tourObject == null) return;
            if (primaryInput.RayInteractor == null || 
                !primaryInput.RayInteractor.TryGetCurrentRaycast(out var raycastHit, out var hitsCount, out var uiRaycastResult, out var index, out var _))
            {
                return;
            }

            if (uiRaycastResult.HasValue)
            {
                // A UI hit wins when there is no 3D hit or the UI hit is nearer, so the press is
                // left to the UI.
                if (!raycastHit.HasValue || uiRaycastResult.Value.distance < raycastHit.Value.distance)
                {
                    return;
                }
            }

            if (!raycastHit.HasValue) return;

            // A collider with IReticleChangeClick consumes the click, so no tour point is sent for
            // it.
            var reticleChangeClick = raycastHit.Value.collider.gameObject.GetComponent<IReticleChangeClick>();
            if (reticleChangeClick != null)
            {
                reticleChangeClick.Click();
                return;
            }

            tourObject.RawPoint.OnNext(raycastHit.Value.point);
        }

        private void Update()
        {
            if (!shouldUpdate || tourObject == null) return;

            // UpdateAzimuth reads the latches that Move has just set, so a step taken this frame
            // blocks rotation in the same frame.
            UpdateMinimap();
            Move();
            UpdateAzimuth();
        }

        private void Move()
        {
            // Clearing the latches here means a direction still held on return counts as a fresh
            // push and does not block rotation.
            if (regularModule == null || (dollModule != null && dollModule.IsInDollhouse))
            {
                back = false;
                forward = false;
                right = false;
                left = false;
                return;
            }

            // Each axis is edge-triggered and rotated by the spectator's rotation, so steps are
            // relative to the view. Example: x goes from 0 to -0.8, left flips true and one left
            // step is sent; holding adds nothing; -0.3 clears the latch.
            var moveParams = ReadInputAction.ReadVector2Value(actionMoveTour);
            if (moveParams.x < -TouchpadClickThreshold)
            {
                if (!left)
                {
                    left = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.left);
                }
            }
            else left = false;

            if (moveParams.x > TouchpadClickThreshold)
            {
                if (!right)
                {
                    right = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.right);
                }
            }
            else right = false;

            if (moveParams.y < -TouchpadClickThreshold)
            {
                if (!back)
                {
                    back = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.back);
                }
            }
            else back = false;

            if (moveParams.y > TouchpadClickThreshold)
            {
                if (!forward)
                {
                    forward = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.forward);
                }
            }
            else forward = false;
        }

        private void UpdateAzimuth()
        {
            if (!shouldCalculateAzimuth) return;
            if (forward || back || right || left) return;

            var rotationParams = ReadInputAction.ReadVector2Value(actionRotationTour).x;

            // A turn starts past ±0.6 and ends only back inside it, so going straight from -0.8 to
            // +0.8 keeps turning left.
            if (clockwiseRotation == 0)
            {
                if (rotationParams < -TouchpadClickThreshold)
                {
                    Debug.Log("[TourInput] Azimuth turn left");
                    clockwiseRotation = -1;
                }
                else if (rotationParams > TouchpadClickThreshold)
                {
                    Debug.Log("[TourInput] Azimuth turn right");
                    clockwiseRotation = 1;
                }
            }
            else
            {
                if (Mathf.Abs(rotationParams) < TouchpadClickThreshold)
                {
                    clockwiseRotation = 0;
                }
            }

            // Hold time grows while turning and decays three times as fast after release, so a
            // quick re-press starts faster; a slight dip below zero is clamped by Lerp.
            if(clockwiseRotation != 0)
            {
                clockwiseRotationTime += Time.deltaTime;
            }
            else if(clockwiseRotationTime > 0)
            {
                clockwiseRotationTime -= Time.deltaTime * 3;
            }
            // Lerp clamps its time to 0..1, so the speed ramps to 1.5 over the first second and
            // the delta is capped at 15. Example: turning right for 0.5 s gives -10 × 0.75 × 1 =
            // -7.5 on x; when idle the delta is zero.
            var delta = -10 * Mathf.Lerp(0,1.5f, clockwiseRotationTime)* clockwiseRotation * Vector2.right;

            // The delta goes to the dollhouse module while inside it and to the regular module
            // otherwise; a zero delta is still sent when idle.
            if (dollModule != null && dollModule.IsInDollhouse)
            {
                dollModule.RotateSpectator.OnNext(delta);
            }
            else
            {
                regularModule.RotateSpectator.OnNext(delta);
            }
        }

        /// <summary>
        /// Only one side shows at a time: opening needs both sides hidden, and releasing the shown
        /// side's button hides it. Example: with left held, a right press is ignored; after left is
        /// released, a right button still held shows right on the next frame.
        /// </summary>
        private void UpdateMinimap()
        {
            
            var enableLeftMinimap = ReadInputAction.ReadBoolValue(actionLeftMinimapTour);
            var enableRightMinimap = ReadInputAction.ReadBoolValue(actionRightMinimapTour);

            if (enableLeftMinimap && !showMinimapLeft && !showMinimapRight)
            {
                showMinimapLeft = true;
                showMinimapRight = false;
                attachMinimap.OnNext((attachMinimapLeft, false));
            }
            else if (enableRightMinimap && !showMinimapLeft && !showMinimapRight)
            {
                showMinimapLeft = false;
                showMinimapRight = true;
                attachMinimap.OnNext((attachMinimapRight, true));
            } 
            else if ((!enableLeftMinimap && showMinimapLeft) || (!enableRightMinimap && showMinimapRight))
            {
                showMinimapLeft = false;
                showMinimapRight = false;
                hideMinimap.OnNext(Vector2.zero);
            }
        }
    }
}
