using Core;
using Domain.Entities;
using UiKit.Base;

namespace App.Ui.Notice
{
    /// <summary>
    /// Intents for the notice panel; NoticeText with null or empty text clears the notice.
    /// </summary>
    public abstract class NoticeIntent:IIntent
    {
        public class NoticeText : NoticeIntent
        {
            public readonly string Text;

            public NoticeText(R text)
            {
                // Localizes right away, so the intent only carries the final string.
                Text = Localization.Localized(text);
            }
            
            /// <summary>
            /// Raw text or null; views pass null to clear the notice.
            /// </summary>
            public NoticeText(string text)
            {
                Text = text;
            }
        }
    }
}
