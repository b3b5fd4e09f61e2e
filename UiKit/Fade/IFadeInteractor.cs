/*
 * Closes a given view and streams base views to subscribers.
 */
using System;
using UiKit.Base;

namespace UiKit.Fade
{
    public interface IFadeInteractor : IInteractor
    {
        void CloseWindow(BaseView view);
        IObservable<BaseView> GetBaseViewAsObservable();
    }
}
