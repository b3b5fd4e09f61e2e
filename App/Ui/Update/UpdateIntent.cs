/*
 * Intents for an update flow, matched by subtype; only Update carries data, the URL given to its
 * constructor.
 */
using UiKit.Base;

namespace App.Ui.Update
{
    public abstract class UpdateIntent : IIntent
    {
        public class CheckForUpdate : UpdateIntent { }

        public class Update : UpdateIntent
        {
            public readonly string Url;
            public Update(string url)
            {
                Url = url;
            }
        }
        
        public class Skip : UpdateIntent { }
    }
}
