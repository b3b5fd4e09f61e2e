/*
 * Gives the presenter the credentials stream, taken once from the GetCredentials use case at
 * construction, which emits either an exception or the credentials. It also runs the logout use
 * case on request.
 */
using System;
using Domain.Entities;
using Domain.UseCases.AuthCases;
using UiKit.Base;

namespace UiKit.Logout
{
    public class LogoutInteractor : ILogoutInteractor
    {
        private readonly Domain.UseCases.AuthCases.Logout logout;
        public IObservable<Either<Exception, Credentials>> ObserveCredentials { get; }

        public LogoutInteractor(Domain.UseCases.AuthCases.Logout logout, GetCredentials getCredentials)
        {
            this.logout = logout;
            ObserveCredentials = getCredentials.Observe();
        }

        public void Logout()
        {
            logout.Execute();
        }
    }
}
