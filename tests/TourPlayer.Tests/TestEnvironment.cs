/*
 * Gives each test run one unique temporary folder, points the XDG data and config folders at its
 * local and roaming subfolders when the assembly loads, and finds the repository that holds the
 * sample server data.
 */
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

        public static readonly string RepoRoot = FindRepoRoot();

        /// <summary>
        /// Runs once, before any other code in the test assembly, so these variables are set before
        /// anything reads them.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Root, "local")).FullName);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateDirectory(Path.Combine(Root, "roaming")).FullName);
            UnityEngine.Debug.Quiet = true;
        }

        private static string FindRepoRoot()
        {
            var dir = AppContext.BaseDirectory;
            // Walks up from the build output folder until one holds the project file.
            while (!File.Exists(Path.Combine(dir, "TourPlayer.csproj")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
