/*
 * Shows or hides a download manager button by toggling its own GameObject from
 * OpenDownloadManagerPresenter state. Click switches the lobby's window settings to the download
 * manager through the navigator. Show subscribes and Hide clears the subscription.
 */
using System;
using UiKit.Base;
using UiKit.Navigator;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.OpenDownloadManager
{
    public class OpenDownloadManagerView : BaseView
    {
        [Inject]
        private OpenDownloadManagerPresenter presenter;
        [Inject]
        private ILobbyNavigator lobbyNavigator;
        
        private CompositeDisposable disposable = new CompositeDisposable();
        
        [SerializeField]
        private Button button;

        public override void Show()
        {
            Subscribe(presenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<OpenDownloadManagerState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        private void Render(OpenDownloadManagerState state)
        {
            // A null state or a false flag hides the object. The subscription stays live while the
            // object is inactive, so a later true flag shows it again.
            gameObject.SetActive(state != null && state.ShowDownloadManagerButton);
        }

        public void Click()
        {
            lobbyNavigator.SwitchWindowsSettingsToDownloadManager();
        }
    }
}
