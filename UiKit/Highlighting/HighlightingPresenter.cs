/*
 * Tracks which object the pointer has just entered, is staying on, or has just left. Intents that
 * carry an object are passed to the interactor rather than applied here. Every object the
 * interactor emits, whether it came from these intents or from other callers, drives one
 * transition of the state.
 */
using JetBrains.Annotations;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Highlighting
{
    public class HighlightingPresenter : Presenter<HighlightingState, HighlightingIntent, IHighlightingInteractor>
    {
        public HighlightingPresenter([NotNull] IHighlightingInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Set before the subscriptions so that the first transition finds a state to read.
            SetState(HighlightingState.CreateState());

            interactor.HighlightingAsObservable()
                .Subscribe(ChangeHighlighting);

            intents.Where(intent => intent is HighlightingIntent.ChangeHighlighting)
                .Select(intent => (HighlightingIntent.ChangeHighlighting)intent)
                .Subscribe(ChangeHighlighting);
        }

        private void ChangeHighlighting(HighlightingIntent.ChangeHighlighting intent)
        {
            interactor.ChangeHighlighting(intent.Obj);
        }

        private void ChangeHighlighting(GameObject obj)
        {
            // Example from the empty state: A gives enter A, A again turns it into stay A, B then
            // gives enter B with exit A, and null gives exit B alone.
            if (State.Value.PointerEnter != null)
            {
                if (State.Value.PointerEnter == obj)
                    SetState(HighlightingState.CreateState(null, obj, null));
                else
                    SetState(HighlightingState.CreateState(obj, null, State.Value.PointerEnter));
            }
            else if (State.Value.PointerStay != null)
            {
                if (State.Value.PointerStay != obj)
                    SetState(HighlightingState.CreateState(obj, null, State.Value.PointerStay));
            }
            else if (State.Value.PointerExit != null || obj != null)
            {
                // A fully empty state paired with a null object matches no branch, so nothing is
                // set.
                SetState(HighlightingState.CreateState(obj, null, null));
            }
        }
    }
}
