/*
 * Two intents for the account panel, UpdateState and Logout, neither of which carries data.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Logout
{
    public abstract class LogoutIntent : IIntent
    {
        public class UpdateState : LogoutIntent
        {
            
        }

        public class Logout : LogoutIntent
        {
            
        }
    }
}
