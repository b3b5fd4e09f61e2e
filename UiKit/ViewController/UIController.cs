using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UiKit.AnimationView;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.ViewController
{
    /// <summary>
    /// Opens views through the view provider: panels stay until hidden, windows stack up and the top one is
    /// published by LastWindow. A view of a type already open is not opened twice. Views fade in when shown
    /// and fade out before the provider closes them.
    /// </summary>
    public class UIController
    {
        private readonly IViewProvider viewProvider;
        private readonly AnimationViewController animationViewController = new AnimationViewController();
        private readonly List<BaseView> panels = new List<BaseView>();
        private readonly List<BaseView> windows = new List<BaseView>();
        private readonly BehaviorSubject<BaseView> lastWindow = new BehaviorSubject<BaseView>(null);

        public UIController(IViewProvider viewProvider)
        {
            this.viewProvider = viewProvider;
        }

        /// <summary>
        /// The window on top, or null when none is open.
        /// </summary>
        public IObservable<BaseView> LastWindow()
        {
            return lastWindow;
        }

        public UniTask<T> ShowPanel<T>(Transform parent) where T : BaseView
        {
            return Show<T>(parent, panels);
        }

        public UniTask<T> ShowWindow<T>(Transform parent) where T : BaseView
        {
            return Show<T>(parent, windows);
        }

        /// <summary>
        /// Hides the topmost open window of the type, else the panel; nothing happens when neither is open.
        /// </summary>
        public void HideWindowOrPanel<T>() where T : BaseView
        {
            BaseView view = windows.OfType<T>().LastOrDefault();
            if (view != null)
            {
                windows.Remove(view);
                PublishLastWindow();
            }
            else
            {
                view = panels.OfType<T>().LastOrDefault();
                if (view == null)
                    return;
                panels.Remove(view);
            }

            Close(view);
        }

        public void SwitchWindows<TFrom, TTo>(Transform parent) where TFrom : BaseView where TTo : BaseView
        {
            HideWindowOrPanel<TFrom>();
            ShowWindow<TTo>(parent);
        }

        private async UniTask<T> Show<T>(Transform parent, List<BaseView> opened) where T : BaseView
        {
            var open = opened.OfType<T>().FirstOrDefault();
            if (open != null)
                return open;

            var view = viewProvider.GetView<T>(parent);
            if (view == null)
                return null;

            opened.Add(view);
            if (opened == windows)
                PublishLastWindow();
            view.Show();
            await animationViewController.CreateAnimationView(new BaseView[] { view }, false, true);
            return view;
        }

        /// <summary>
        /// async void: the fade-out runs on after the caller returns, and the provider closes the view at its end.
        /// </summary>
        private async void Close(BaseView view)
        {
            view.Hide();
            await animationViewController.CreateAnimationView(new[] { view }, false, false);
            viewProvider.Close(view);
        }

        private void PublishLastWindow()
        {
            lastWindow.OnNext(windows.LastOrDefault());
        }
    }
}
