/*
 * Drives the login screen: each AuthSubmit intent calls the interactor with the login and
 * password, and the interactor's response stream is mapped to AuthState. Errors become
 * AuthState.Problem carrying a typed AuthProblem. A NoCredentials error maps back to the initial
 * state, and a successful response becomes AuthState.Ok. Bind sets the state to NoCredentials
 * before subscribing.
 */
using System;
using Domain;
using Domain.Contracts;
using Domain.Entities;
using Domain.UseCases.Api.Server;
using UiKit.Action;
using UiKit.Base;
using UniRx;

namespace UiKit.Auth
{
    public class AuthPresenter : Presenter<AuthState, AuthIntent, IAuthInteractor>
    {
        public AuthPresenter(IAuthInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(AuthState.NoCredentials);
            intents.Where(intent => intent is AuthIntent.AuthSubmit)
                .Select(intent => (AuthIntent.AuthSubmit)intent)
                .Subscribe(AuthSubmit);
            // The exception side goes through ToAuthState, and the credentials side becomes Ok
            // without looking at the credential values.
            interactor.AuthResponseAsObservable().SelectEither(ToAuthState, credentials => AuthState.Ok())
                .Subscribe(SetState);
        }

        private AuthState ToAuthState(Exception ex)
        {
            // The first matching case wins. Any exception that matches none of them is wrapped in
            // UnknownException, which keeps the original exception for display.
            switch (ex)
            {
                case NetworkException _: return AuthState.Problem(new AuthProblem.NetworkException());
                case VelvovexErrorException exception: return AuthState.Problem(new AuthProblem.VelvovexErrorException(exception.Message));
                case MessageException exception: return AuthState.Problem(new AuthProblem.MessageException(exception.Message));
                case NoCredentials noCredentials: return AuthState.NoCredentials;
                default: return AuthState.Problem(new AuthProblem.UnknownException(ex));
            }
        }

        private void AuthSubmit(AuthIntent.AuthSubmit intent)
        {
            interactor.ExecuteAuth(intent.Login, intent.Pass);
        }
    }
    
    /// <summary>
    /// The kinds of problem the view renders; the two message-bearing kinds carry the exception's
    /// Message text.
    /// </summary>
    public abstract class AuthProblem
    {
        public class NetworkException : AuthProblem
        {
            
        }
        
        public class VelvovexErrorException : AuthProblem
        {
            public readonly string Message;
            
            public VelvovexErrorException(string message)
            {
                Message = message;
            }
        }
        
        public class MessageException : AuthProblem
        {
            public readonly string Message;
            
            public MessageException(string message)
            {
                Message = message;
            }
        }
        public class UnknownException : AuthProblem
        {
            public readonly Exception Exception;
            
            public UnknownException(Exception exception)
            {
                Exception = exception;
            }
        }
    }
}
