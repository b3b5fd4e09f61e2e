/*
 * Login window that sends the entered login and password to AuthPresenter and renders the states
 * that come back. Show subscribes to the presenter's state, and Hide unsubscribes and empties both
 * fields. Render writes the error text and hides the window through the lobby navigator once
 * credentials are present. Closing the window by hand also asks the estates tab to switch to the
 * portfolio.
 */
using System;
using Domain.Entities;
using TMPro;
using UiKit.Base;
using UiKit.Navigator;
using UiKit.TabEstates;
using UniRx;
using Zenject;
using UnityEngine;

namespace UiKit.Auth
{
    public class AuthView : BaseView
    {
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        
        [Inject]
        private AuthPresenter authPresenter;
        
        [Inject]
        private ILobbyNavigator lobbyNavigator;
        
        [Inject]
        private TabEstatesPresenter tabEstatesPresenter;

        [SerializeField]
        private TMP_InputField loginField;
        [SerializeField]
        private TMP_InputField passwordField;
        [SerializeField]
        private TextMeshProUGUI errorText;

        public override void Show()
        {
            // Skip(1) ignores the first state delivered after subscribing; only later states reach
            // Render.
            Subscribe(authPresenter.State.Skip(1));
            // Clears any error text left over from an earlier showing.
            ResetView();
        }

        private void ResetView()
        {
            errorText.text = string.Empty;
        }

        public override void ClickClose()
        {
            tabEstatesPresenter.Dispatch(new TabEstatesIntent.ToPortfolioIfNotPortfolio());
            lobbyNavigator.HideWindowOrPanel<AuthView>();
        }

        public override void Hide()
        {
            Unsubscribe();
            loginField.text = string.Empty;
            passwordField.text = string.Empty;
        }

        protected void Subscribe(IObservable<AuthState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }
        
        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        private void Render(AuthState state)
        {
            if (state.AuthProblem != null)
            {
                switch (state.AuthProblem)
                {
                    case AuthProblem.NetworkException _:
                        errorText.text = Localization.Localized(R.AUTH_WARNING_NETWORK);
                        break;
                    case AuthProblem.VelvovexErrorException exception:
                        errorText.text = exception.Message;
                        break;
                    case AuthProblem.MessageException exception:
                        errorText.text = exception.Message;
                        break;
                    case AuthProblem.UnknownException exception:
                        // Unknown problems pass the exception itself to the localized format.
                        errorText.text = Localization.Localized(R.AUTH_WARNING_UNKNOWN, exception.Exception);
                        break;
                    default:
                        errorText.text = string.Empty;
                        break;
                }
            }
            else
            {
                errorText.text = string.Empty;
            }
            // On success the window hides itself, with no action needed from the user.
            if (state.HasCredentials)
            {
                lobbyNavigator.HideWindowOrPanel<AuthView>();
            }
        }

        public void Submit()
        {
            // The field texts are sent as they are, including empty strings; this method does no
            // checking of its own.
            authPresenter.Dispatch(new AuthIntent.AuthSubmit(loginField.text, passwordField.text));
        }
    }
}
