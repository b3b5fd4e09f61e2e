/*
 * Draws the minimap marker from MinimapMarkerPresenter state and turns minimap clicks into Click
 * intents tagged with the current floor from MinimapPresenter. Show subscribes both streams into
 * one disposable and Hide clears it, so nothing is drawn or dispatched while hidden.
 */
using System;
using Core;
using UiKit.Base;
using UiKit.MinimapMarker.Input;
using UiKit.Minimap;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.MinimapMarker
{
    public class MinimapMarkerView : BaseView
    {
        [SerializeField]
        private MinimapInput minimapInput;
        
        [SerializeField]
        private Marker marker;
        
        [Inject]
        private MinimapMarkerPresenter minimapMarkerPresenter;
        [Inject]
        private MinimapPresenter minimapPresenter;

        private CompositeDisposable disposable = new CompositeDisposable();

        public override void Show()
        {
            Subscribe(minimapMarkerPresenter.State);
            minimapInput.Click.Subscribe(Click).AddTo(disposable);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<MinimapMarkerState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        protected void Render(MinimapMarkerState state)
        {
            // Updates are skipped while the object is inactive; OnEnable catches up by drawing the
            // latest state.
            if (state == null || !gameObject.activeSelf) return;
            marker.Position = state.Position;
            marker.Rotation = state.Rotation;
        }

        private void OnEnable()
        {
            if (minimapMarkerPresenter == null)
                return;

            if (minimapMarkerPresenter.State.HasValue)
            {
                Render(minimapMarkerPresenter.State.Value);
            }
        }
        
        private void Click(Vector2 obj)
        {
            // Without a minimap state the floor is unknown, so the click is dropped.
            if (minimapPresenter == null || !minimapPresenter.State.HasValue)
                return;
            
            // The position from the input is passed on as is, and the floor is read at click time.
            minimapMarkerPresenter.Dispatch(new MinimapMarkerIntent.Click(obj, minimapPresenter.State.Value.Floor));
        }
    }
}
