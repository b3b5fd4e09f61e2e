/*
 * Opens the URL carried by each executed ActionHref through Unity's Application.OpenURL. The
 * constructor subscribes to the shared action stream and filters it to href actions only.
 */
using Core.TourModules.ActionModule;
using Domain.UseCases.ActionCases;
using UiKit.Base;
using UniRx;

namespace UiKit.Action
{
    public class ActionHrefInteractor : IActionHrefInteractor, IInteractor
    {
        public ActionHrefInteractor(ExecuteActionUseCase executeActionUseCase)
        {
            executeActionUseCase.ExecuteAsObservable()
                .Where(action => action.Item1 is ActionHref)
                .Select(action => action.Item1 as ActionHref)
                .Subscribe(Execute);
        }

        private void Execute(ActionHref action)
        {
            UnityEngine.Application.OpenURL(action.url.AbsoluteUri);
        }
    }
}
