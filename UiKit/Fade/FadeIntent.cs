/*
 * Intent carrying the view whose close was requested from the fade layer, so the presenter closes
 * that exact view.
 */
using UiKit.Base;

namespace UiKit.Fade
{
    public abstract class FadeIntent : IIntent
    {
        public class Click : FadeIntent
        {
            public readonly BaseView View;

            public Click(BaseView view)
            {
                View = view;
            }
        }
    }
}
