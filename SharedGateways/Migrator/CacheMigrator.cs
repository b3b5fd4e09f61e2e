/*
 * Brings the on-disk cache folder up to the newest schema at startup. Execute reads the version
 * stored in VERSION.txt. If that file is absent, it wipes and recreates the folder and starts from
 * 0.0.0. MigrateToLatest then runs each migration newer than that version, in array order, and the
 * resulting version is written back to VERSION.txt before the cache path is stored in
 * configuration. Any exception is only logged, so a failed run leaves the old version file and
 * skips the configuration step.
 */
namespace SharedGateways.Migrator
{
    using System;
    using System.IO;
    using System.Linq;
    using Domain.Entities;
    using Domain.Entities.Logger;
    using UnityEngine;

    public static class CacheMigrator
    {
        private static readonly SemVersion ZeroVersion =
            new SemVersion(0, 0, 0);


        /// <summary>
        /// Must stay in ascending version order: MigrateToLatest takes the last entry as the target
        /// version and runs the entries front to back.
        /// </summary>
        private static readonly Migration[] Migrations = new Migration[]
        {
            new Migration320(), new Migration321()
        };

        private static string GetVersionFilePath(string cachePath)
        {
            return Path.Combine(cachePath, "VERSION.txt");
        }

        public static void Execute()
        {
            try
            {
                Debug.Log("### Migration ###");
                var cachePath = AppPath.Cache;
                Debug.Log($"cachePath : {cachePath}");
                var versionFilePath = Path.Combine(cachePath, "VERSION.txt");

                SemVersion initialCacheVersion;
                if (File.Exists(versionFilePath))
                {
                    initialCacheVersion =
                        GetVersionFromVersionFile(versionFilePath);
                }
                else
                {
                    // A folder without a version file has unknown contents, so it is deleted
                    // outright (Wipe without safe mode) and recreated empty.
                    if (Directory.Exists(cachePath))
                    {
                        Wipe.Execute(cachePath);
                        Directory.CreateDirectory(cachePath);
                    }
                    else
                    {
                        Directory.CreateDirectory(cachePath);
                    }

                    Debug.Log($"New cache created at {cachePath}");
                    initialCacheVersion = ZeroVersion;
                }

                var finalVersion =
                    MigrateToLatest(initialCacheVersion, cachePath);

                File.WriteAllText(versionFilePath, $"{finalVersion}");
                Debug.Log($"Cache version is {finalVersion} now");
                Configuration.Set(Cfg.FilesDomain, cachePath);
                Debug.Log("### Migration finished ###");
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
            }
        }

        private static SemVersion MigrateToLatest(
            SemVersion initialCacheVersion, string cachePath)
        {
            var lastMigrationVersion =
                Migrations.Last().Version;

            // A cache already at or past the last migration is returned unchanged, e.g. 4.0.0 is
            // written back as 4.0.0.
            if (initialCacheVersion >= lastMigrationVersion)
            {
                Debug.Log(
                    $"Cache version {initialCacheVersion} is up-to-date");
                return initialCacheVersion;
            }

            Debug.Log(
                $"Migrate {initialCacheVersion} to lastest ({lastMigrationVersion})");

            // Example: from 3.2.0 only Migration321 passes the check and the result is 3.2.1; a
            // fresh cache at 0.0.0 runs both, 3.2.0 first.
            foreach (var migration in Migrations)
            {
                if (initialCacheVersion < migration.Version)
                {
                    Debug.Log($"Execute migration {migration}");
                    migration.Execute(cachePath);
                }
            }

            return lastMigrationVersion;
        }


        private static bool DirExists(string path)
        {
            return !string.IsNullOrEmpty(path) && Directory.Exists(path);
        }

        private static SemVersion GetVersionFromVersionFile(
            string versionFilePath)
        {
            return SemVersion.Parse(File.ReadAllText(versionFilePath));
        }
    }
}
