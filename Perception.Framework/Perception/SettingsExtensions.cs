using System.Configuration;

namespace Perception
{
    /// <summary>Reading settings that may not exist in the settings schema.</summary>
    public static class SettingsExtensions
    {
        /// <summary>The setting's value, or the default when the schema has no such setting.</summary>
        public static T TryGetSetting<T>(this ApplicationSettingsBase settings, string name, T defaultValue)
        {
            if (settings.Properties[name] == null)
                return defaultValue;
            object value = settings[name];
            return value is T ? (T)value : defaultValue;
        }
    }
}
