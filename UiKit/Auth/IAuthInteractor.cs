/*
 * ExecuteAuth starts a login; results arrive separately as either an exception or credentials.
 */
using System;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Auth
{
    public interface IAuthInteractor: IInteractor
    {
        void ExecuteAuth(string login, string pass);
        IObservable<Either<Exception, Credentials>> AuthResponseAsObservable();
    }
}
