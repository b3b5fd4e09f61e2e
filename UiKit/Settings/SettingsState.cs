/*
 * Immutable snapshot of the settings screen: the language table, the current language key, two
 * toggles, and the teleport distance already formatted as text.
 */
using System.Collections.Generic;
using UiKit.Base;

namespace UiKit.Settings
{
    public class SettingsState : IState
    {
        /// <summary>
        /// Maps each language key to its display name, and the view matches CurrentLanguage against
        /// these keys. The reference is stored, not the entries.
        /// </summary>
        public readonly IDictionary<string, string> LangTable;
        public readonly string CurrentLanguage;
        public readonly bool UseAzimuth;
        public readonly bool Teleport;
        public readonly string TeleportDistance;

        public SettingsState(IDictionary<string, string> langTable, string currentLanguage, bool useAzimuth, bool teleport, string teleportDistance)
        {
            LangTable = langTable;
            CurrentLanguage = currentLanguage;
            UseAzimuth = useAzimuth;
            Teleport = teleport;
            TeleportDistance = teleportDistance;
        }
    }
}
