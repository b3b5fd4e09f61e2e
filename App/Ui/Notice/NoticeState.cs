/*
 * Immutable notice text, built only by the factories; a null text is the empty state.
 */
using UiKit.Base;

namespace App.Ui.Notice
{
    public class NoticeState : IState
    {
        public readonly string Text;

        private NoticeState(string text)
        {
            Text = text;
        }

        public static NoticeState CreateEmptyState()
        {
            return new NoticeState(null);
        }
    
        public static NoticeState ChangeText(string text)
        {
            return new NoticeState(text);
        }
    }
}
