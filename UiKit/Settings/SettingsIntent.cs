/*
 * Defines the settings screen's intents. Each Change subclass pairs a fixed Cfg key with a typed
 * value, so a consumer can read Cfg and Value from the generic base without knowing the subclass.
 * UpdateState carries no data.
 */
using Domain.Entities;
using UiKit.Base;

namespace UiKit.Settings
{
    public abstract class SettingsIntent : IIntent
    {
        /// <summary>
        /// Each subclass constructor fixes the Cfg key, so callers supply only the value; the type
        /// argument sets the value's type for that key.
        /// </summary>
        public abstract class ChangeSettings<T> : SettingsIntent
        {
            public readonly Cfg Cfg;
            public readonly T Value;

            public ChangeSettings(Cfg cfg, T value)
            {
                Cfg = cfg;
                Value = value;
            }
        }
        
        public class ChangeLanguage : ChangeSettings<string>
        {
            public ChangeLanguage(string value) : base(Cfg.Lang, value) { }
        }
        
        public class ChangeUseAzimuth : ChangeSettings<bool>
        {
            public ChangeUseAzimuth(bool value) : base(Cfg.UseAzimuth, value) { }
        }
        
        public class ChangeTeleport : ChangeSettings<bool>
        {
            public ChangeTeleport(bool value) : base(Cfg.Teleport, value) { }
        }
        
        public class ChangeTeleportDistance : ChangeSettings<float>
        {
            public ChangeTeleportDistance(float value) : base(Cfg.TeleportDistance, value) { }
        }
        
        public class UpdateState : SettingsIntent
        {
            public UpdateState() { }
        }
    }
}
