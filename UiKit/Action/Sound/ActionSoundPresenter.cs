/*
 * Keeps a state that pairs the current sound action with the playing tour object. The interactor's
 * sound stream and tour stream each replace their own half and keep the other. A Close intent
 * clears the sound but keeps the tour object.
 */
using Core;
using Core.TourModules.ActionModule;
using Domain.Entities;
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Action.Sound
{
    public class ActionSoundPresenter:Presenter<ActionSoundState, ActionSoundIntent, IActionSoundInteractor>
    {
        public ActionSoundPresenter(IActionSoundInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(ActionSoundState.CreateEmptyState());
            interactor.ActionSoundAsObservable().Subscribe(ChangePopup);
            interactor.TourObjectAsObservable().Subscribe(ChangeTour);
            intents
                .Where(intent => intent is ActionSoundIntent.Close)
                .Select(intent => (ActionSoundIntent.Close)intent)
                .Subscribe(ClosePopup);
        }

        private void ChangeTour(ITourObject tourObject)
        {
            SetState(ActionSoundState.CreateState(tourObject, State.Value));
        }

        private void ClosePopup(ActionSoundIntent.Close intent)
        {
            // The cast picks the ActionSound overload, since a bare null would match both
            // CreateState overloads.
            SetState(ActionSoundState.CreateState((ActionSound)null, State.Value));
        }

        private void ChangePopup(ActionSound action)
        {
            SetState(ActionSoundState.CreateState(action, State.Value));
        }
    }
}
