/*
 * Exit-tour overlay. Show moves it to the VR camera's central eye and renders presenter state by
 * toggling every loading timer. When the first timer completes, it dispatches ExitTour. Hide drops
 * those subscriptions and reattaches the overlay to the parent it had before Show.
 */
using System;
using System.Linq;
using UiKit.Base;
using UiKit.Fade;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.ExitTour
{
    public class ExitTourView : BaseView
    {
        [SerializeField] private LoadingTimer[] loadingTimer;
        [SerializeField] private Attacher attacher;

        [SerializeField] private Canvas canvas;

        [Inject] private CameraMarker cameraMarker;
        [Inject] private ExitTourPresenter exitTourPresenter;
        private Transform parent;

        /// <summary>
        /// Holds the subscriptions made in one Show; Clear in Hide disposes them and leaves the
        /// container usable for the next Show.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            disposable.Clear();
            attacher.AttachTo(parent, false);
        }

        public override void Show()
        {
            canvas.worldCamera = cameraMarker.VRCamera;
            // Only the first timer to finish per Show dispatches ExitTour.
            loadingTimer.Select(load => load.EndTime()).Merge().Take(1).Subscribe(Exit).AddTo(disposable);

            // The parent is saved before reparenting so that Hide can put the overlay back where
            // it was.
            parent = attacher.gameObject.transform.parent;
            attacher.AttachTo(cameraMarker.CentralEyePosition, false);
            exitTourPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        private void Render(ExitTourState state)
        {
            foreach (var load in loadingTimer)
            {
                // A null state counts as inactive, so every timer is hidden.
                load.SetActive(state != null && state.IsActive);
            }
        }

        private void Exit(Unit obj)
        {
            exitTourPresenter.Dispatch(new ExitTourIntent.ExitTour());
        }
    }
}
