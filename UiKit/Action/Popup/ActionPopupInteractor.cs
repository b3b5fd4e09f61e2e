/*
 * Turns every action run by the use case into a popup update. A popup action is passed on with its
 * position. Any other action sends a null popup at the zero vector, which the presenter turns into
 * a hidden state.
 */
using Core.TourModules.ActionModule;
using Core.Utils.TourMetaDataDeserializing;
using Domain.UseCases.ActionCases;
using System;
using UniRx;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public class ActionPopupInteractor:IActionPopupInteractor
    {
        private Subject<(ActionPopup, Vector3)> actionPopupSubject = new();
        
        public ActionPopupInteractor(ExecuteActionUseCase executeActionUseCase)
        {
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.Item1 is ActionPopup)
                .Select(action => ((action.Item1 as ActionPopup), action.Item2))
                .Subscribe(action =>
                {
                    actionPopupSubject.OnNext(action);
                });
            
            // This filter is the opposite of the one above, so each executed action produces
            // exactly one emission.
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => !(action.Item1 is ActionPopup))
                .Subscribe(action =>
                {
                    actionPopupSubject.OnNext((null, Vector3.zero));
                });
        }
        public IObservable<(ActionPopup, Vector3)> ActionPopupAsObservable() => actionPopupSubject;
    }
}
