/*
 * Keeps the list of overlay class types that are hidden. Each toggle action flips its class type
 * into or out of that list. A ShowAll intent resets the list to the empty state, in which nothing
 * is hidden.
 */
using Core.TourModules.ActionModule;
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Action.ToggleOverlay
{
        public class ToggleOverlayPresenter : Presenter<ToggleOverlayState, ToggleOverlayIntent, IToggleOverlayInteractor>
        {
                public ToggleOverlayPresenter(IToggleOverlayInteractor interactor) : base(interactor)
                {
                }

                protected override void Bind()
                {
                        SetState(ToggleOverlayState.CreateEmptyState());
                        interactor.ActionToggleAsObservable().Subscribe(ChangeToggleOverlay);
                        intents
                                .Where(intent => intent is ToggleOverlayIntent.ShowAll)
                                .Select(intent => (ToggleOverlayIntent.ShowAll)intent)
                                .Subscribe(ShowAll);
                        
                }

                private void ChangeToggleOverlay(ActionToggleOverlay action)
                {
                        // Example: toggling "A" twice first hides it and then shows it, because
                        // the second call finds it in the list and removes it.
                        SetState(ToggleOverlayState.ChangeState(action.classType, State.Value));
                }
                
                private void ShowAll(ToggleOverlayIntent.ShowAll intent)
                {
                        SetState(ToggleOverlayState.CreateEmptyState());
                }
        }
}
