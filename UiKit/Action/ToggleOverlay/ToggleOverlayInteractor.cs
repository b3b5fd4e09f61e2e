/*
 * Passes on only the toggle-overlay actions among the executed actions. Unlike the popup and sound
 * interactors, it sends nothing for other actions, so the overlay state is left as it is.
 */
using Core.TourModules.ActionModule;
using Domain.UseCases.ActionCases;
using System;
using UniRx;

namespace UiKit.Action.ToggleOverlay
{
    public class ToggleOverlayInteractor : IToggleOverlayInteractor
    {
        public ToggleOverlayInteractor(ExecuteActionUseCase executeActionUseCase)
        {
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.Item1 is ActionToggleOverlay)
                .Select(action => action.Item1 as ActionToggleOverlay)
                .Subscribe(action =>
                {
                    actionSubject.OnNext(action);
                });
        }

        /// <summary>
        /// Declared after the constructor, but as a field initializer it is set before the
        /// constructor body runs.
        /// </summary>
        private readonly Subject<ActionToggleOverlay> actionSubject = new ();
        public IObservable<ActionToggleOverlay> ActionToggleAsObservable() => actionSubject;
        
    }
}
