/*
 * Account panel whose label and button switch between a logged-in and a logged-out look. Render
 * picks the texts from whether the state holds credentials. Click reads the same state to either
 * open the auth settings or log out. Logging out first asks the estates tab to move to the
 * portfolio, then dispatches the logout.
 */
using System;
using Domain.Entities;
using UiKit.Base;
using UiKit.Navigator;
using UiKit.TabEstates;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Logout
{
    public class LogoutView : BaseView
    {
        [SerializeField] private TMPro.TextMeshProUGUI loginText;
        [SerializeField] private TMPro.TextMeshProUGUI buttonText;

        [Inject] private LogoutPresenter presenter;
        [Inject] private TabEstatesPresenter tabEstatesPresenter;
        [Inject] private ILobbyNavigator lobbyNavigator;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        public override void Show()
        {
            presenter.Dispatch(new LogoutIntent.UpdateState());
            Subscribe(presenter.State);
        }

        public override void Hide()
        {
            Unsubscribe();
        }

        public override void ClickClose()
        {
        }

        protected void Subscribe(IObservable<LogoutState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        protected void Unsubscribe()
        {
            disposable.Clear();
        }

        private void Render(LogoutState state)
        {
            // With credentials, the login text includes the user's name and the button offers
            // guest login; without them, both show the sign-in texts.
            if (state.EitherCredentials.TryGetRight(out Credentials credentials))
            {
                loginText.text = Localization.Localized(R.UiAccount_LoginText, credentials.Name);
                buttonText.text = Localization.Localized(R.UiAccount_LoginAsGuest);
            }
            else
            {
                loginText.text = Localization.Localized(R.UiAccount_LoginText_Btn);
                buttonText.text = Localization.Localized(R.UiAccount_Login_Btn);
            }
        }

        public void Click()
        {
            // A left value means there are no credentials, so the click leads to login; a right
            // value leads to logout.
            if (presenter.State.Value.EitherCredentials.TryGetLeft(out Exception exception)) 
                Login();
            else
                Logout();
        }

        private void Login()
        {
            lobbyNavigator.SwitchWindowsSettingsToAuth();
        }

        private void Logout()
        {
            tabEstatesPresenter.Dispatch(new TabEstatesIntent.ToPortfolioIfNotPortfolio());
            presenter.Dispatch(new LogoutIntent.Logout());
        }
    }
}
