/*
 * Lobby window that asks for an update check on Show and renders each update state. It hides its
 * content unless an update is available. The skip button only shows for updates that are not
 * critical. Update opens the link from the current state, and Skip records the skip and closes the
 * window through the lobby navigator. Hide clears the subscription.
 */
using System;
using UiKit.Base;
using UiKit.Navigator;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Update
{
    public class UpdateView : BaseView
    {
        [SerializeField] private TMPro.TextMeshProUGUI message;
        [SerializeField] private GameObject updateObj;
        [SerializeField] private GameObject skipButton;
        
        private CompositeDisposable disposable = new CompositeDisposable();

        [Inject] private UpdatePresenter updatePresenter;
        [Inject] private ILobbyNavigator lobbyNavigator;
        
        public override void Show()
        {
            // The check is only dispatched here; its result arrives later as state through the
            // subscription on the next line.
            updatePresenter.Dispatch(new UpdateIntent.CheckForUpdate());
            Subscribe(updatePresenter.State);
        }
        
        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<UpdateState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }
        
        protected void Unsubscribe()
        {
            disposable.Clear();
        }
        
        protected void Render(UpdateState state)
        {
            if (state == null || state.UpdateAvailable == false)
            {
                updateObj.SetActive(false);
                return;
            }
            updateObj.SetActive(true);
            
            message.text = state.Message;
            // Critical updates show no skip button.
            skipButton.SetActive(!state.IsCritical);
        }

        public void ClickUpdate()
        {
            // Reads the URL from the latest state; while no update is available that URL is null.
            updatePresenter.Dispatch(new UpdateIntent.Update(updatePresenter.State.Value.UpdUrl));
        }
        
        public void ClickSkip()
        {
            updatePresenter.Dispatch(new UpdateIntent.Skip());
            // After the skip is recorded, the navigator hides this window.
            lobbyNavigator.HideWindowOrPanel<UpdateView>();
        }
    }
}
