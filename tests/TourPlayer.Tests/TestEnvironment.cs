using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace TourPlayer.Tests
{
    /// <summary>
    /// Points the app's local folders (config, player prefs, cache) at a fresh temporary folder
    /// before any test touches them.
    /// </summary>
    internal static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "tourplayer-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "local"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "roaming"));
            UnityEngine.Debug.Quiet = true;
        }
    }
}
