/*
 * Defines the auth screen's intents; AuthSubmit is the only one shown and carries the entered
 * login and password unchanged.
 */
namespace UiKit.Auth
{
    public abstract class AuthIntent : UiKit.Base.IIntent
    {
        public class AuthSubmit : AuthIntent
        {
            public readonly string Login;
            public readonly string Pass;
            public AuthSubmit(string login, string pass)
            {
                Login = login;
                Pass = pass;
            }
        }
    }
}
