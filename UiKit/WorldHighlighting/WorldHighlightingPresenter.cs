/*
 * Turns pointer hits into enter, stay and exit states. Intents are passed to the interactor, and
 * its stream comes back into a state machine. That machine compares each hit with the current
 * state and publishes the next state only when something changed.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.WorldHighlighting
{
    public class WorldHighlightingPresenter : Presenter<WorldHighlightingState, WorldHighlightingIntent, IWorldHighlightingInteractor>
    {
        public WorldHighlightingPresenter(IWorldHighlightingInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // The empty state has to exist before subscribing, since the handler reads
            // State.Value.
            this.SetState(WorldHighlightingState.CreateState());

            // Any ChangeHighlighting call on this interactor reaches the state machine, not only
            // calls made from intents.
            this.interactor.HighlightingAsObservable().Subscribe(this.ChangeHighlighting);

            this.intents
                .Where(intent => intent is WorldHighlightingIntent.ChangeHighlighting)
                .Select(intent => (WorldHighlightingIntent.ChangeHighlighting)intent)
                .Subscribe(this.ChangeHighlighting);
        }

        private void ChangeHighlighting(WorldHighlightingIntent.ChangeHighlighting intent)
        {
            this.interactor.ChangeHighlighting(intent.Obj, intent.Position, intent.Normal);
        }

        /// <summary>
        /// Example: hits A, A, B, null, null give enter A, then stay A, then enter B with exit A,
        /// then exit B, and finally an all-null state.
        /// </summary>
        private void ChangeHighlighting(HighlightingObject obj)
        {
            // After an enter, the same object again becomes stay. Any other object, including
            // null, becomes the new enter, and the previous one is marked exited.
            if (this.State.Value.PointerEnter != null)
            {
                if (this.State.Value.PointerEnter == obj.Obj)
                {
                    this.SetState(WorldHighlightingState.CreateState(null, obj.Obj, null, obj.Position, obj.Normal));
                }
                else
                {
                    this.SetState(WorldHighlightingState.CreateState(obj.Obj, null, this.State.Value.PointerEnter, obj.Position, obj.Normal));
                }
            }
            else if (this.State.Value.PointerStay != null)
            {
                // A different object or null replaces the one being stayed on, which exits. The
                // same object republishes only when the position or normal moved, so a still
                // pointer emits nothing.
                if (this.State.Value.PointerStay != obj.Obj)
                {
                    this.SetState(WorldHighlightingState.CreateState(obj.Obj, null, this.State.Value.PointerStay, obj.Position, obj.Normal));
                }
                else if (this.State.Value.Position != obj.Position || this.State.Value.Normal != obj.Normal)
                {

                    this.SetState(WorldHighlightingState.CreateState(null, this.State.Value.PointerStay, null, obj.Position, obj.Normal));
                }
            }
            else if (this.State.Value.PointerExit != null || obj.Obj != null)
            {
                // Nothing was entered or stayed on here. A new object enters, or, after an exit, a
                // null hit clears all three fields. A null hit with no pending exit emits no
                // state.
                this.SetState(WorldHighlightingState.CreateState(obj.Obj, null, null, obj.Position, obj.Normal));
            }
        }
    }

}
