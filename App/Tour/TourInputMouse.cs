/*
 * Turns mouse and axis input into tour actions while a tour is playing. Start subscribes to
 * display-mode changes and to the launched tour's status. A Playing status captures the tour
 * object, its regular module and an optional dollhouse module, and turns on per-frame processing;
 * a Stopping status clears them. Each Update handles, in order, exit buttons, azimuth rotation,
 * wheel zoom, directional moves and mouse pointing. Mouse pointing raycasts screen-space UI,
 * world-space UI and the world to place the reticle and highlight. The nested MouseButton tells a
 * drag from a click, and a click becomes a world point sent to the tour.
 */
using System;
using Core;
using Core.TourBuilder.Spectators;
using Core.TourModules.DollhouseModule;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.ExitTour;
using UiKit.Highlighting;
using UiKit.Reticle;
using UiKit.Utils;
using UiKit.VR;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Zenject;

namespace App.Tour
{
    /// <summary>
    /// Класс для управления мышью в туре
    /// </summary>
    public class TourInputMouse : MonoBehaviour
    {
        /// <summary>
        /// Several alternative exit bindings; the first one pressed is remembered in indexExitTour,
        /// so the release is checked on that same action.
        /// </summary>
        [SerializeField] private InputActionReference[] actionExitTour;
        [SerializeField] private InputActionReference actionRotationTour;
        [SerializeField] private InputActionReference actionMoveTour;
        [SerializeField] private InputActionReference mousePositionReference;
        [SerializeField] private MouseButton leftMouse;
        [SerializeField] private MouseButton rightMouse;
        [SerializeField] private InputActionReference mouseWheelReference;

        [Inject] private GetLaunchedTour getLaunchedTour;
        [Inject] private UiKit.ExitTour.ExitTourPresenter exitTourPresenter;
        [Inject] private UiKit.Reticle.ReticleTVPresenter reticlePresenter;
        [Inject] private HighlightingPresenter highlightingPresenter;
        [Inject] private UiKit.Utils.CameraMarker cameraMarker;
        [Inject] private UiKit.VR.IDisplayModeRepository changeModeInteractor;
    
        private ITourObject tourObject;
        private RegularModule regularModule;
        private DollhouseModule dollModule;
        /// <summary>
        /// Gates Update. It is set on Playing and cleared on Stopping.
        /// </summary>
        private bool shouldUpdate;
        private int indexExitTour;
        private bool startExitTour;

        // Rotation spectator
        private bool shouldCalculateAzimuth;
        private int clockwiseRotation;
        private float clockwiseRotationTime;

        /// <summary>
        /// An axis value past ±0.6 counts as a press, both for directional moves and for latching
        /// the azimuth turn.
        /// </summary>
        private const float TouchpadClickThreshold = 0.6f;
        // Moving
        private bool back;
        private bool forward;
        private bool right;
        private bool left;
    
        /// <summary>
        /// Serves two purposes: a squared pixel distance for starting a drag (10 is about 3.2
        /// pixels) and the zoom step per wheel tick.
        /// </summary>
        private const float DragThreshold = 10f;
        /// <summary>
        /// The world hit from the latest HandleMouse. It is null when UI was under the cursor, so a
        /// left click over UI sends no point.
        /// </summary>
        private RaycastHit? hit;

        private void Start()
        {
            // AddTo(this) ties each subscription to this component's lifetime.
            changeModeInteractor.DisplayModeAsObservable().Subscribe(ChangeMode).AddTo(this);
            reticlePresenter.Dispatch(new ReticleTVIntent.DisableReticle());
        
            getLaunchedTour.Observe().Subscribe(status =>
            {
                if (status is TourLaunchStatus.Playing playingStatus)
                {
                    tourObject = playingStatus.TourObject;
                    regularModule = tourObject.GetModule<RegularModule>();
                    // dollModule stays null for tours without a dollhouse, and every dollhouse
                    // branch checks it first.
                    tourObject.TryGetModule<DollhouseModule>(out dollModule);
                    shouldUpdate = true;
                    startExitTour = false;
                    shouldCalculateAzimuth = Configuration.Value<bool>(Cfg.UseAzimuth);
                    // Each skipped transition switches the reticle to the cross type.
                    tourObject.SkipTransactionObservable.Subscribe(point =>
                    {
                        reticlePresenter.Dispatch(new ReticleTVIntent.ChangeType(ReticleType.cross));
                    });
                }
                else if (status is TourLaunchStatus.Stopping)
                {
                    tourObject = null;
                    regularModule = null;
                    dollModule = null;
                    shouldUpdate = false;
                }
            }).AddTo(this);
        }

        private void Update()
        {
            // Nothing runs until a Playing status has supplied a tour object.
            if (!shouldUpdate || tourObject == null)
            {
                return;
            }

            ExitTour();
            UpdateAzimuth();
            WheelMouse();
            Move();
            HandleMouse();
        }

        private void ChangeMode(DisplayMode displayMode)
        {
            this.displayMode = displayMode;
        }

        /// <summary>
        /// Перемещение спектатора
        /// </summary>
        private void Move()
        {
            if (regularModule == null) return;
            var value = ReadInputAction.ReadVector2Value(actionMoveTour);
            // Each direction fires once when the axis crosses the threshold and re-arms only after
            // the axis returns inside it. For example, x at -0.8 for many frames sends one left
            // move, and x back at 0 re-arms it. Moves are rotated by the spectator's rotation, so
            // they are relative to the view. A diagonal past both thresholds sends two moves in
            // the same frame.
            if (value.x < -TouchpadClickThreshold)
            {
                if (!left)
                {
                    left = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.left);
                }
            }
            else
            {
                left = false;
            }

            if (value.x > TouchpadClickThreshold)
            {
                if (!right)
                {
                    right = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.right);
                }
            }
            else
            {
                right = false;
            }

            if (value.y < -TouchpadClickThreshold)
            {
                if (!back)
                {
                    back = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.back);
                }
            }
            else
            {
                back = false;
            }

            if (value.y > TouchpadClickThreshold)
            {
                if (!forward)
                {
                    forward = true;
                    tourObject.MoveTowards.OnNext(regularModule.Spectator.Rotation * Vector3.forward);
                }
            }
            else
            {
                forward = false;
            }
        }

        /// <summary>
        /// Кнопки выхода из тура
        /// </summary>
        private void ExitTour()
        {
            // While an exit press is active, only the remembered action is watched, and its
            // release sends ExitButtonUp. When idle, the actions are scanned in order and the
            // first pressed one sends ExitButtonDown.
            if (startExitTour && !ReadInputAction.ReadBoolValue(actionExitTour[indexExitTour]))
            {
                startExitTour = false;
                exitTourPresenter.Dispatch(new ExitTourIntent.ExitButtonUp());
            }
            else if (!startExitTour)
            {
                for (int i = 0, length = actionExitTour.Length; i < length; i++)
                {
                    if (ReadInputAction.ReadBoolValue(actionExitTour[i]))
                    {
                        startExitTour = true;
                        indexExitTour = i;
                        exitTourPresenter.Dispatch(new ExitTourIntent.ExitButtonDown());
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Поворот спектатора строго по азимуту
        /// </summary>
        private void UpdateAzimuth()
        {
            if (!shouldCalculateAzimuth) return;
            float value = ReadInputAction.ReadVector2Value(actionRotationTour).x;
            // The turn direction is latched once the axis passes ±0.6 and is released only when
            // |value| drops below 0.6. A jump straight from one side to the other keeps the old
            // direction until the axis passes through the dead zone.
            if (clockwiseRotation == 0)
            {
                if (value < -TouchpadClickThreshold)
                {
                    Debug.Log("[TourInput] Azimuth turn left");
                    clockwiseRotation = -1;
                }
                else if (value > TouchpadClickThreshold)
                {
                    Debug.Log("[TourInput] Azimuth turn right");
                    clockwiseRotation = 1;
                }
            }
            else if (Mathf.Abs(value) < TouchpadClickThreshold)
            {
                clockwiseRotation = 0;
            }

            // The hold time grows while turning and shrinks three times faster after release.
            // Because the output below is zero once the direction is 0, the leftover time only
            // makes a quick re-press start at a higher speed.
            if (clockwiseRotation != 0)
            {
                clockwiseRotationTime += Time.deltaTime;
            }
            else if (clockwiseRotationTime > 0)
            {
                clockwiseRotationTime -= Time.deltaTime * 3;
            }

            // Lerp clamps the time to [0,1], so the magnitude tops out at 15. Holding right for
            // 0.5 s gives -10 × 0.75 × 1 = -7.5 on x; the sign is negative for a right turn. A
            // value is sent every frame, including zero.
            Vector2 clockwiseRotationValue = -10 * Mathf.Lerp(0, 1.5f, clockwiseRotationTime) * clockwiseRotation * Vector2.right;
            if (dollModule != null && dollModule.IsInDollhouse)
            {
                dollModule.RotateSpectator.OnNext(clockwiseRotationValue);
            }
            else
            {
                regularModule.RotateSpectator.OnNext(clockwiseRotationValue);
            }
        }
    
        /// <summary>
        /// Действия мышкой. Только для кукольного дома.
        /// </summary>
        private void WheelMouse()
        {
            var value = ReadInputAction.ReadVector2Value(mouseWheelReference);
            // Zero scroll is ignored. Any nonzero scroll zooms by a fixed ±10, whatever its size.
            if (dollModule != null && dollModule.IsInDollhouse && Mathf.Abs(value.y) > float.Epsilon)
            {
                dollModule.Zoom.OnNext(DragThreshold * Mathf.Sign(value.y));
            }
        }

        /// <summary>
        /// Действия мышкой
        /// </summary>
        private void HandleMouse()
        {
            // The buttons must refresh their down and up edges before Drag and Shot read them this
            // frame.
            leftMouse.Update();
            rightMouse.Update();
            var mousePosition = ReadInputAction.ReadVector2Value(mousePositionReference);

            var screenspaceHit = RaycastUtil.RaycastScreenspaceUI(mousePosition);
            var uiHit = RaycastUtil.RaycastUI(mousePosition);
            var worldHit = RaycastUtil.RaycastWorld(cameraMarker.Camera, mousePosition);

            // Priority is screen-space UI first, then world-space UI only when it is nearer than
            // the world hit, then the world. Only the world branch sets hit.
            if (screenspaceHit != null)
            {
                var reticleInfo = screenspaceHit.Value.gameObject.GetComponent<IReticleInfo>() ??
                                  ReticleInfoDefaultScreenspaceUI.ReticleDefault;
                reticlePresenter.Dispatch(new ReticleTVIntent.ChangePosition(mousePosition, reticleInfo));
                highlightingPresenter.Dispatch(
                    new HighlightingIntent.ChangeHighlighting(screenspaceHit.Value.gameObject));
                hit = null;
            }
            else if (uiHit != null && (worldHit == null || uiHit.Value.distance < worldHit.Value.distance))
            {
                var obj = uiHit.Value.gameObject;
                var reticleInfo = obj.GetComponent<IReticleInfo>() ?? ReticleInfoDefaultUI.ReticleDefault;
                reticlePresenter.Dispatch(new ReticleTVIntent.ChangePosition(
                    RaycastHitUI.HitPoint(obj.transform.position, obj.transform.rotation,
                        cameraMarker.Camera.ScreenPointToRay(mousePosition)),
                    obj.transform.rotation,
                    reticleInfo));
                highlightingPresenter.Dispatch(new HighlightingIntent.ChangeHighlighting(uiHit.Value.gameObject));
                hit = null;
            }
            else
            {
                hit = worldHit;
                if (worldHit != null)
                {
                    var reticleInfo = worldHit.Value.collider.gameObject.GetComponent<IReticleInfo>() ??
                                      ReticleInfoDefault.ReticleDefault;
                    reticlePresenter.Dispatch(
                        new ReticleTVIntent.ChangePosition(hit.Value.point, hit.Value.normal, reticleInfo));
                    highlightingPresenter.Dispatch(
                        new HighlightingIntent.ChangeHighlighting(worldHit.Value.collider.gameObject));
                }
                else
                {
                    reticlePresenter.Dispatch(new ReticleTVIntent.DisableReticle());
                    highlightingPresenter.Dispatch(new HighlightingIntent.ChangeHighlighting(null));
                }
            }

            // A drag cannot begin over screen-space UI, but a drag that has already started keeps
            // returning deltas.
            HandleLmb(mousePosition, screenspaceHit == null);
            HandleRmb(mousePosition, screenspaceHit == null);
        }

        /// <summary>
        /// Левая кнопка мышки
        /// </summary>
        private void HandleLmb(Vector2 mousePosition, bool canStartRotation)
        {
            var drag = leftMouse.Drag(mousePosition, canStartRotation);
            if (drag != null)
            {
                // Inside the dollhouse a left drag rotates the dollhouse view. Outside it, a left
                // drag rotates the spectator only in TvMode.
                if (dollModule != null && dollModule.IsInDollhouse)
                {
                    dollModule.RotateSpectator.OnNext(drag.Value);
                }
                else if (displayMode == DisplayMode.TvMode)
                {
                    regularModule.RotateSpectator.OnNext(drag.Value);
                }
            }

            // Shot runs after Drag so it sees whether this press turned into a drag.
            var shot = leftMouse.Shot(hit);
            if (shot != null)
            {
                tourObject.RawPoint.OnNext(shot.Value);
            }
        }

        /// <summary>
        /// Правая кнопка мышки
        /// </summary>
        private void HandleRmb(Vector2 mousePosition, bool canStartRotation)
        {
            var drag = rightMouse.Drag(mousePosition, canStartRotation);
            if (drag != null)
            {
                if (dollModule != null && dollModule.IsInDollhouse)
                {
                    dollModule.Pan.OnNext(drag.Value);
                }
                else if (displayMode == DisplayMode.TvMode)
                {
                    regularModule.RotateSpectator.OnNext(drag.Value);
                }
            }

            // The right button has no Shot, so its anchor and drag flag are cleared here on
            // release.
            rightMouse.StopDrag();
        }

        /// <summary>
        /// Treated as TvMode until the repository's first emission arrives.
        /// </summary>
        private DisplayMode displayMode = DisplayMode.TvMode;
    
        [Serializable]
        public class MouseButton
        {
            [SerializeField] private InputActionReference mouseReference;
            private bool down;
            private bool up;
            private bool mouse;
            private Vector3? lastPos;
            private bool drag;

            /// <summary>
            /// down and up are single-frame edges. For pressed states false, true, true, false over
            /// four frames, down is set on frame 2 and up on frame 4.
            /// </summary>
            public void Update()
            {
                var mouse = ReadInputAction.ReadBoolValue(mouseReference);
                down = mouse && !this.mouse;
                up = !mouse && this.mouse;
                this.mouse = mouse;
            }

            /// <summary>
            /// The press position is anchored only when starting is allowed. Until the movement
            /// from that anchor exceeds the squared threshold, the anchor stays put and null is
            /// returned. After that, each frame returns its delta and moves the anchor.
            /// </summary>
            public Vector3? Drag(Vector3 mousePosition, bool canStartRotation)
            {
                if (down && canStartRotation)
                {
                    lastPos = mousePosition;
                }

                if (mouse && lastPos != null)
                {
                    var delta = mousePosition - lastPos.Value;
                    if (!drag && delta.sqrMagnitude > DragThreshold)
                    {
                        drag = true;
                    }

                    if (drag)
                    {
                        lastPos = mousePosition;
                        return delta;
                    }
                }

                return null;
            }

            public Vector3? Shot(RaycastHit? hit)
            {
                if (up)
                {
                    // It counts as a click only with no drag, a world hit and an anchored press. A
                    // hit object with IReticleChangeClick receives Click instead of producing a
                    // point, and the state is then cleared below.
                    if (!drag && hit != null && lastPos != null)
                    {
                        var reticleChangeClick = hit.Value.collider != null
                            ? hit.Value.collider.gameObject.GetComponent<IReticleChangeClick>()
                            : null;
                        if (reticleChangeClick != null)
                        {
                            reticleChangeClick.Click();
                        }
                        else
                        {
                            drag = false;
                            lastPos = null;
                            return hit.Value.point;
                        }
                    }

                    lastPos = null;
                    drag = false;
                }

                return null;

            }

            public void StopDrag()
            {
                if (up)
                {
                    lastPos = null;
                    drag = false;
                }
            }
        }
    }
}
