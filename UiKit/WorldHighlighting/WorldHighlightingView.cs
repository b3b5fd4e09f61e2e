/*
 * Passes presenter highlighting states on to components of the objects involved. Show subscribes
 * to the presenter's state stream and Hide drops that subscription. Render calls the enter, stay
 * and exit callbacks of IWorldHighlightingObject on the matching objects.
 */
using System;
using UiKit.Base;
using Zenject;
using UniRx;

namespace UiKit.WorldHighlighting
{
    using UnityEngine;

    public class WorldHighlightingView : BaseView
    {
        [Inject] private WorldHighlightingPresenter highlightingPresenter;
        private readonly CompositeDisposable disposable = new();
        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void Show()
        {
            Subscribe(highlightingPresenter.State);
        }

        protected void Subscribe(IObservable<WorldHighlightingState> obs)
        {
            // All subscriptions go into one CompositeDisposable; calling Show twice without Hide
            // subscribes twice, so Render runs twice per state.
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            // Clear disposes the current subscriptions but leaves the container usable, so a later
            // Show can subscribe again.
            disposable.Clear();
        }

        /// <summary>
        /// Each field is handled on its own, so one state can send enter to a new object and exit
        /// to the old one. Objects without the component are skipped.
        /// </summary>
        private void Render(WorldHighlightingState state)
        {
            if (state.PointerEnter != null)
            {
                var component = state.PointerEnter.GetComponent<IWorldHighlightingObject>();
                if (component != null)
                {
                    component.OnPointerEnter(state.Position, state.Normal);
                }
            }
            if (state.PointerStay != null)
            {
                var component = state.PointerStay.GetComponent<IWorldHighlightingObject>();
                if (component != null)
                {
                    component.OnPointerStay(state.Position, state.Normal);
                }
            }
            if (state.PointerExit != null)
            {
                var component = state.PointerExit.GetComponent<IWorldHighlightingObject>();
                if (component != null)
                {
                    component.OnPointerExit();
                }
            }
        }
    }

}
