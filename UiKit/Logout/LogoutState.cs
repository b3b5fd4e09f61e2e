/*
 * Immutable wrapper around the latest credentials result: right when credentials are present, left
 * with the exception otherwise.
 */
using System;
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Logout
{
    public class LogoutState : IState
    {
        public readonly Either<Exception, Credentials> EitherCredentials;

        public LogoutState(Either<Exception, Credentials> eitherCredentials)
        {
            EitherCredentials = eitherCredentials;
        }
    }
}
