/*
 * Window where the user types a tour id or link. Submit sends the text to the presenter. Render
 * shows a localized error while the state holds a problem, or launches the tour through the
 * navigator when it holds an id. Subscriptions live from Show until Hide, which also resets the
 * presenter and the input so the next opening starts empty.
 */
using System;
using Domain.Entities;
using TMPro;
using UiKit.Base;
using UiKit.Navigator;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.LaunchById
{
    public class LaunchByIdView : BaseView
    {
        [Inject] 
        private LaunchByIdPresenter presenter;

        [Inject]
        private ILobbyNavigator lobbyNavigator;

        [SerializeField]
        private TMP_InputField input;

        [SerializeField]
        private TextMeshProUGUI errorText;

        [SerializeField]
        private TextMeshProUGUI titleText;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public override void Show()
        {
            titleText.text = Localization.Localized(R.UiWindow_TourById);
            Subscribe(presenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
            presenter.Dispatch(new LaunchByIdIntent.Clear());
            input.text = string.Empty;
        }

        public override void ClickClose()
        {
            lobbyNavigator.HideWindowOrPanel<LaunchByIdView>();
        }

        protected void Subscribe(IObservable<LaunchByIdState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        private void Render(LaunchByIdState state)
        {
            if(state == null)
            {
                errorText.text = string.Empty;
                return;
            }

            if (state.Error != null)
                errorText.text = Localization.Localized(R.UiWindow_TourById_Error);
            else
                errorText.text = string.Empty;

            if (state.Launch.HasValue)
            {
                lobbyNavigator.LaunchTour(state.Launch.Value);
                // Resetting to empty right after launching means the stored state no longer holds
                // the id, and the empty state that follows clears the error text if it is
                // rendered.
                presenter.Dispatch(new LaunchByIdIntent.Clear());
            }
        }

        public void Submit()
        {
            presenter.Dispatch(new LaunchByIdIntent.TryLaunch(input.text));
        }
    }
}
