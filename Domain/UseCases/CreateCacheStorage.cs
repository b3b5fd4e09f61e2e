/*
 * CreateCacheStorage treats a cache directory as existing only when its VERSION.txt marker is
 * present. Execute creates the directory and writes the current app version into that marker.
 */
using System;
using System.IO;
using UnityEngine;

namespace Domain.UseCases {
    [Obsolete("Moved to gateway")]
    public class CreateCacheStorage {
        const string VersionFileName = "VERSION.txt";

        public static bool Exists(string dir) {
            if (!Directory.Exists(dir))
                return false;

            if (!File.Exists(Path.Combine(dir, VersionFileName)))
                return false;

            return true;
        }

        public static void Execute(string dir) {
            Directory.CreateDirectory(dir);
            // WriteAllText overwrites any existing marker, so calling Execute again refreshes the
            // recorded version.
            File.WriteAllText(Path.Combine(dir, VersionFileName), Application.version);
        }
    }
}
