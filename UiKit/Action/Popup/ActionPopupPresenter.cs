/*
 * Keeps the popup state. Popups from the interactor replace the shown content, and a Close intent
 * hides it. Each display-mode change from the repository replaces the state with a hidden one in
 * the new mode, so switching modes closes any open popup.
 */
using Core.TourModules.ActionModule;
using Domain.Entities;
using System;
using UiKit.Base;
using UiKit.VR;
using UniRx;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public class ActionPopupPresenter:Presenter<ActionPopupState, ActionPopupIntent, IActionPopupInteractor>
    {
        public ActionPopupPresenter(IActionPopupInteractor interactor, IDisplayModeRepository changeModeInteractor) : base(interactor)
        {
            changeModeInteractor.DisplayModeAsObservable().Subscribe(ChangeMode);
            // Applies the repository's current mode at once, in addition to the changes the
            // subscription delivers.
            ChangeMode(changeModeInteractor.Get());
        }

        protected override void Bind()
        {
            SetState(ActionPopupState.CreateEmptyState());
            interactor.ActionPopupAsObservable().Subscribe(action =>
            {
                ChangePopup(action.Item1, action.Item2);
            });
            intents
                .Where(intent => intent is ActionPopupIntent.Close)
                .Select(intent => (ActionPopupIntent.Close)intent)
                .Subscribe(ClosePopup);
        }

        private void ChangePopup(ActionPopup action, Vector3 position)
        {
            // Passing the current state keeps its display mode; a null action produces a hidden
            // state.
            SetState(ActionPopupState.CreateState(action, position, State.Value));
        }

        private void ClosePopup(ActionPopupIntent.Close intent)
        {
            ChangePopup(null, Vector3.zero);
        }

        private void ChangeMode(DisplayMode displayMode)
        {
            SetState(ActionPopupState.CreateState(displayMode));
        }
    }
}
