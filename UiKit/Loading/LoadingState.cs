/*
 * Immutable spinner visibility; Show() and Hide() are the only ways to build one, since the
 * constructor is private.
 */
using UiKit.Base;

namespace UiKit.Loading
{
    public class LoadingState : IState
    {
        public readonly bool IsShow;

        private LoadingState(bool isShow)
        {
            IsShow = isShow;
        }

        public static LoadingState Show()
        {
            return new LoadingState(true);
        }

        public static LoadingState Hide()
        {
            return new LoadingState(false);
        }
    }
}
