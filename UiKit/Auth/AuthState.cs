/*
 * Immutable state of the login screen: a problem, credentials present, or neither. The private
 * constructor limits the values to NoCredentials, Problem and Ok, so a problem and HasCredentials
 * are never set together.
 */
using UiKit.Base;

namespace UiKit.Auth
{
    public class AuthState : IState
    {
        public readonly AuthProblem AuthProblem;
        public readonly bool HasCredentials;
        public static readonly AuthState NoCredentials = new AuthState(null, false);

        private AuthState(AuthProblem authProblem, bool hasCredentials)
        {
            AuthProblem = authProblem;
            HasCredentials = hasCredentials;
        }

        public static AuthState Problem(AuthProblem authProblem)
        {
            return new AuthState(authProblem, false);
        }
        
        public static AuthState Ok()
        {
            return new AuthState(null, true);
        }
    }
}
