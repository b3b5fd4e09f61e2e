// Stand-in for UnityEngine.Application: names and version of the player, quitting and opening URLs.
using System;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public static class Application
    {
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "TourPlayer";
        public static string version { get; set; } = "3.2.1";
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => AppContext.BaseDirectory;

        /// <summary>The code the player exits with, once Quit was called.</summary>
        public static int? ExitCode { get; private set; }

        public static event Action quitting;
        public static event Action<string> urlOpened;

        public static NetworkReachability internetReachability =>
            NetworkInterface.GetIsNetworkAvailable()
                ? NetworkReachability.ReachableViaLocalAreaNetwork
                : NetworkReachability.NotReachable;

        public static void OpenURL(string url)
        {
            // Nothing is opened, unlike Unity.
            Debug.Log("OpenURL " + url);
            urlOpened?.Invoke(url);
        }

        public static void Quit() => Quit(0);

        /// <summary>
        /// Unlike Unity, nothing stops. Each call saves prefs and raises quitting, and only the
        /// first exit code is kept.
        /// </summary>
        public static void Quit(int exitCode)
        {
            ExitCode ??= exitCode;
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
