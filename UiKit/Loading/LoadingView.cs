/*
 * Toggles the spinner object from the loading presenter's state while the view is shown. Show
 * subscribes and Hide disposes the subscription, so states that arrive while hidden do not touch
 * the object. A null state counts as hidden.
 */
using System;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Loading
{
    public class LoadingView : BaseView
    {
        [Inject]
        private LoadingPresenter loadingPresenter;

        [SerializeField]
        private GameObject loadingObj;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public override void Show()
        {
            Subscribe(loadingPresenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<LoadingState> obs)
        {
            obs
                .Subscribe(Render)
                .AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        protected void Render(LoadingState state)
        {
            loadingObj.SetActive(state != null && state.IsShow);
        }
    }
}
