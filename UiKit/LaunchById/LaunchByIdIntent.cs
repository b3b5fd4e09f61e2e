/*
 * Two requests for the launch-by-id presenter: TryLaunch carries the raw text the user typed, and
 * Clear resets the form to empty.
 */
using UiKit.Base;

namespace UiKit.LaunchById
{
    public abstract class LaunchByIdIntent : IIntent
    {
        public class TryLaunch : LaunchByIdIntent
        {
            public readonly string InputText;

            public TryLaunch(string inputText)
            {
                InputText = inputText;
            }
        }

        public class Clear : LaunchByIdIntent
        {
        }
    }
}
