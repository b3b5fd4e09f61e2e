/*
 * Immutable state holding the title to display. The constructor is private, so instances come only
 * from the CreateState factory.
 */
using UiKit.Base;

namespace UiKit.ControlPlayer
{
    public class ControlPlayerState : IState
    {
        public readonly string Title;

        private ControlPlayerState(string title)
        {
            Title = title;
        }
        
        public static ControlPlayerState CreateState(string title)
        {
            return new ControlPlayerState(title);
        }
    }
}
