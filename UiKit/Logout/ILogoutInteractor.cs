/*
 * A Logout call plus a stream carrying either an exception or credentials.
 */
using System;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Logout
{
    public interface ILogoutInteractor : IInteractor
    {
        void Logout();
        IObservable<Either<Exception, Credentials>> ObserveCredentials { get; }
    }
}
