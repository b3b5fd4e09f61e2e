/*
 * Immutable update state for the view. It only has content when update info was found: the
 * critical flag, the localized message and the download link. Both other constructors set
 * UpdateAvailable to false and leave the rest at their defaults.
 */
using Domain.Entities;
using UiKit.Base;

namespace App.Ui.Update
{
    public class UpdateState : IState
    {
        public readonly bool UpdateAvailable;
        public readonly bool IsCritical;
        public readonly string Message;
        public readonly string UpdUrl;

        public UpdateState()
        {
            UpdateAvailable = false;
        }

        public UpdateState(CheckUpdateProblem problem)
        {
            UpdateAvailable = false;
        }

        public UpdateState(UpdateInfo info, string lang)
        {
            UpdateAvailable = true;
            IsCritical = info.IsCritical;
            // A missing message becomes an empty string; otherwise the text for the given language
            // is used, or the default text.
            if (info.Message is {} m)
            {
                Message = m.GetForLocaleOrDefault(lang);
            }
            else
            {
                Message = string.Empty;  
            }
            UpdUrl = info.DownloadLink;
        }
    }
}
