/*
 * Gives the fade presenter the UI controller's last-window stream, and closes a given view by
 * calling that view's own ClickClose.
 */
using System;
using UiKit.Base;
using UiKit.ViewController;
using UniRx;

namespace UiKit.Fade
{
    public class FadeInteractor : IFadeInteractor
    {
        private readonly UIController uiController;

        public FadeInteractor(UIController uiController)
        {
            this.uiController = uiController;
        }

        public void CloseWindow(BaseView view)
        {
            view.ClickClose();
        }

        public IObservable<BaseView> GetBaseViewAsObservable()
        {
            return uiController.LastWindow();
        }
    }
}
