/*
 * Formats a byte count as whole megabytes, or as gigabytes with up to two decimals once it passes
 * 1024 MB.
 */
namespace UiKit.DownloadManager
{
    public static class TourSize
    {
        public static string SizeToString(long size)
        {
            var megabytes = (size / 1024) / 1024;
            var gigabytes = megabytes / 1024d;
            // Integer division drops partial megabytes, and exactly 1024 MB is not above 1, so it
            // prints 1024MB.
            if (gigabytes > 1d)
            {
                return gigabytes.ToString("#.##") + "GB";
            }
            return megabytes.ToString() + "MB";
        }
    }
}
