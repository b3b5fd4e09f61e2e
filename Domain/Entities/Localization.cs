/*
 * Holds the current language as a static key-to-text map read from Resources. Init must load the
 * language table first, because Load rejects any code not listed there. Get looks keys up in the
 * loaded map and falls back to the key wrapped in percent signs, so text still renders when no
 * language is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Domain.Entities
{
    public static class Localization
    {
        private static readonly string LanguagesDirectoryResources = "lang";
        private static readonly string LanguageTableFilePathResources = LanguagesDirectoryResources + "/langtable";
        private const string LanguageFileExtension = "lang";
        private const string DefaultLanguageCode = "en";

        public static IDictionary<string, string> LangTable;
        public static string LangCode { get; private set; }
        private static IDictionary<string, string> map;

        public static void Init()
        {
            LangTable = PairReader.ReadFromResources(LanguageTableFilePathResources);
        }

        /// <summary>
        /// Requires Init to have run, since LangTable is read without a null check; map and
        /// LangCode change only after the language file reads without throwing.
        /// </summary>
        public static void Load(string langCode)
        {
            try
            {
                if (!LangTable.ContainsKey(langCode))
                    throw new Exception("Language not found");


                map = PairReader.ReadFromResources(LanguagesDirectoryResources + "/" + langCode);
                LangCode = langCode;

                UnityEngine.Debug.Log($"Localization :: Загружен язык {langCode}");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError($"{nameof(Localization)} :: Exception while loading language {langCode} :\n{e}");
                // Rethrows after logging so LoadDefault and other callers decide how to recover.
                throw;
            }
        }

        public static void LoadDefault()
        {
            try
            {
                Load(DefaultLanguageCode);
            }
            catch (Exception)
            {
                UnityEngine.Debug.LogError($"Localization :: Не удалось установить default language. Работают заглушки.");
            }
        }

        public static string Get(R value)
        {
            // The key is the argument's ToString text, so a missing key named Title comes back as
            // "%Title%".
            var key = value.ToString();
            return (map == null ||
                    !map.ContainsKey(key))
                ? ("%" + key + "%")
                : map[key];
        }

        /// <summary>
        /// The looked-up text is the format string, so its {0}-style slots are filled from args.
        /// </summary>
        public static string Get(R value, params object[] args) => string.Format(Get(value), args);

        public static string Localized(this R value) => Get(value);
        public static string Localized(this R value, params object[] args) => Get(value, args);
    }
}
