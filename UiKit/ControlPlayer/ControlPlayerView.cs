/*
 * Shows the presenter's title while the view is visible: Show subscribes to the state stream and
 * Hide clears that subscription. Close sends the tour player navigator back to the lobby.
 */
using System;
using TMPro;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.ControlPlayer
{
    public class ControlPlayerView : BaseView
    {
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        [SerializeField] private TextMeshProUGUI title;
        
        [Inject] private ControlPlayerPresenter controlPlayerPresenter;
        [Inject] private UiKit.Navigator.ITourPlayerNavigator tourPlayerNavigator;
        
        public override void Show()
        {
            // Each Show adds a subscription, so Hide has to run before the next Show, or every
            // state renders twice.
            Subscribe(controlPlayerPresenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
             tourPlayerNavigator.ToLobby();
        }

        #region MVP

        protected void Subscribe(IObservable<ControlPlayerState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }
        
        protected void Render(ControlPlayerState state)
        {
            title.text = state.Title;
        }
        #endregion
    }
}
