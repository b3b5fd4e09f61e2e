/*
 * Keeps app settings in a static dictionary keyed by Cfg and mirrors it to a JSON file under the
 * local app-data folder. config stays null until Load or UseDefaultAndWriteToDisk runs, so one of
 * them must come before any Value or Set call. Load falls back to defaults when the file is
 * missing or will not deserialize, adds defaults for absent keys, replaces an unknown language,
 * and rewrites the file only when something changed. Value converts stored objects with Convert or
 * Enum.Parse, so a stored long, double or string can be read back as int, float, bool or an enum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Domain.Contracts.Legacy;
using UnityEngine;

namespace Domain.Entities
{
    public static class Configuration
    {
        private static Dictionary<Cfg, object> config;

        /// <summary>
        /// Every Cfg member needs an entry here, because Load copies defaultConfig[key] for each
        /// enum value missing from the file. Lang is computed once, during static initialization.
        /// </summary>
        private static readonly Dictionary<Cfg, object> defaultConfig = new Dictionary<Cfg, object>
        {
            {Cfg.AppDomain, "https://tours.example/"},
            {Cfg.ApiDomain, "https://tours.example/api/"},
            {Cfg.FilesDomain, AppPath.DefaultCache},
            {Cfg.Fps, 120},
            {Cfg.Lang, GetLangDefaultConfig() },
            { Cfg.UseAzimuth, true},
            {Cfg.HintMode, HintMode.OncePerLaunch},
            {Cfg.TeleportDistance, 8f},
            {Cfg.Teleport, true },
            {Cfg.Volume, 100 },
            {Cfg.TargetCubemapFaceResolution, 9000 },
            {Cfg.RenderScale, 1f }
        };
        
        private static bool IsLangCodeContainsInLangTable(string langIsoCode) =>
            Localization.LangTable != null && Localization.LangTable.ContainsKey(langIsoCode);

        /// <summary>
        /// Returns the OS UI language only when LangTable contains it, otherwise "en"; for example,
        /// "de" survives only if LangTable has a "de" key, and a null table always gives "en".
        /// </summary>
        private static string GetLangDefaultConfig()
        {
            var languageCode = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;

            return IsLangCodeContainsInLangTable(languageCode) ? languageCode : "en";
        }
        
        public static void UseDefaultAndWriteToDisk(IJsonSerializer serializer)
        {
            // Copies the defaults, so later Set calls never alter defaultConfig.
            config = new Dictionary<Cfg, object>(defaultConfig);
            Save(serializer);
        }

        public static void Load(IJsonDeserializer<Dictionary<Cfg, object>> deserializer, IJsonSerializer serializer)
        {
            if (!File.Exists(AppPath.ConfigPath))
            {
                UseDefaultAndWriteToDisk(serializer);
                return;
            }

            try
            {
                var json = File.ReadAllText(AppPath.ConfigPath);
                
                // A file that fails to deserialize is replaced by defaults, while read errors
                // reach the outer catch and are logged and rethrown.
                try
                {
                    config = deserializer.Deserialize(json);
                }
                catch (Exception)
                {
                    UseDefaultAndWriteToDisk(serializer);
                    return;
                }
                
                var dirty = false;
                // For example, a file without a Volume entry gets 100 added here and is saved
                // again below.
                foreach (Cfg key in Enum.GetValues(typeof(Cfg)))
                {
                    if (!config.ContainsKey(key))
                    {
                        dirty = true;
                        config.Add(key, defaultConfig[key]);
                    }
                }

                // The stored language is re-checked on each load, so a code that LangTable no
                // longer contains reverts to the default.
                if (!IsLangCodeContainsInLangTable(config[Cfg.Lang].ToString()))
                {
                    config[Cfg.Lang] = defaultConfig[Cfg.Lang];
                    dirty = true;
                }

                if (dirty) 
                    Save(serializer);
            }
            catch (Exception e)
            {
                Debug.LogError($"Configuration :: Load : {e}");
                throw;
            }
        }

        public static void Save(IJsonSerializer serializer)
        {
            // Writes whatever config currently holds; the folder is created first because it may
            // not exist yet on a first run.
            string json = serializer.Serialize(config);
            
            if(!Directory.Exists(Path.GetDirectoryName(AppPath.ConfigPath)))
                Directory.CreateDirectory(Path.GetDirectoryName(AppPath.ConfigPath));
            
            File.WriteAllText(AppPath.ConfigPath, json);
        }

        public static void Set(this Cfg cfg, object value)
        {
            config[cfg] = value;
        }

        /// <summary>
        /// Checks are ordered long, enum, float, int, bool, then a plain cast; for example, a
        /// stored 120L read as int goes through Convert.ToInt32 and returns 120. An enum is parsed
        /// from ToString, so both a name and a numeric string work.
        /// </summary>
        public static T Value<T>(this Cfg cfg)
        {
            if (typeof(T) == typeof(long))
                return (T) (object) Convert.ToInt64(config[cfg]);
            
            if (typeof(T).IsEnum)
                return (T) Enum.Parse(typeof(T), config[cfg].ToString());

            if (typeof(T) == typeof(float))
                return (T) (object) Convert.ToSingle(config[cfg]);
            
            if (typeof(T) == typeof(int))
                return (T) (object) Convert.ToInt32(config[cfg]);
            
            if (typeof(T) == typeof(bool))
                return (T) (object) Convert.ToBoolean(config[cfg]);
            
            return (T) config[cfg];
        }
    }
}
