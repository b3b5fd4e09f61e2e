/*
 * Removes a directory tree, or in safe mode renames it aside, and does nothing when the path does
 * not exist.
 */
namespace SharedGateways.Migrator
{
    using System.IO;
    using UnityEngine;

    public static class Wipe
    {
        public static void Execute(string path, bool safemode = false)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            var directoryInfo = new DirectoryInfo(path);

            if (safemode)
            {
                // Example: "cache" becomes "cache safe"; Directory.Move throws if that folder
                // already exists.
                var backupFolder = path + " safe";
                Directory.Move(path, backupFolder);

                Debug.Log(
                    $"Папка %{path}% была перенесена в %{backupFolder}%");
            }
            else
            {
                directoryInfo.Delete(true);
                Debug.Log($"Папка %{path}% была была удалена");
            }
        }
    }
}
