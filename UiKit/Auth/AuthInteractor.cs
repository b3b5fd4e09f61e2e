/*
 * Bridges the auth UI to two domain use cases. ExecuteAuth hands the login and password to the
 * Login case and returns nothing, while the outcome, an exception or credentials, arrives later
 * through the GetCredentials observable.
 */
using System;
using Domain.Entities;
using Domain.UseCases.AuthCases;
using UiKit.Base;

namespace UiKit.Auth
{
    public class AuthInteractor : IAuthInteractor
    {
        private readonly Login login;
        private readonly GetCredentials getCredentials;
        public AuthInteractor(Login login, GetCredentials getCredentials)
        {
            this.login = login;
            this.getCredentials = getCredentials;
        }
        
        public IObservable<Either<Exception, Credentials>> AuthResponseAsObservable()
        {
            return getCredentials.Observe();
        }
        
        public void ExecuteAuth(string login, string pass)
        {
            this.login.Execute(login, pass, true);
        }
    }
}
