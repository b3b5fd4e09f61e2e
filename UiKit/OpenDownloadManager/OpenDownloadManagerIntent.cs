/*
 * Empty base type for download-manager intents; it defines no cases.
 */
using UiKit.Base;

namespace UiKit.OpenDownloadManager
{
    public abstract class OpenDownloadManagerIntent : IIntent
    {
    }
}
