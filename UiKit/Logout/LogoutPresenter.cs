/*
 * Forwards Logout intents to the interactor and wraps each credentials value the interactor emits
 * in a new state.
 */
using JetBrains.Annotations;
using UiKit.Base;
using UniRx;

namespace UiKit.Logout
{
    public class LogoutPresenter : Presenter<LogoutState, LogoutIntent, ILogoutInteractor>
    {
        public LogoutPresenter([NotNull] ILogoutInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            intents
                .Where(intent => intent is LogoutIntent.Logout)
                .Select(intent => (LogoutIntent.Logout)intent)
                .Subscribe(Logout);

            // Only this stream changes the state; the Logout intent itself sets none.
            interactor.ObserveCredentials
                .Select(either => new LogoutState(either))
                .Subscribe(SetState);
        }

        private void Logout(LogoutIntent.Logout obj)
        {
            interactor.Logout();
        }
    }
}
