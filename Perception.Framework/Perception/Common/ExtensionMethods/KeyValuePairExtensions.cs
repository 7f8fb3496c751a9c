using System.Collections.Generic;
using System.Globalization;

namespace Perception.Common.ExtensionMethods
{
    /// <summary>
    /// Reads and writes settings kept as text under keys (a configuration as key/value pairs).
    /// Numbers are written culture-invariant; a missing or unreadable value gives the default.
    /// </summary>
    public static class KeyValuePairExtensions
    {
        public static void SetValue(this Dictionary<string, string> config, string key, string value)
        {
            // A null value is stored as empty text, so GetString later returns that and not the
            // default.
            config[key] = value ?? string.Empty;
        }

        public static void SetValue(this Dictionary<string, string> config, string key, bool value)
        {
            // Written as "True" or "False", which bool.TryParse reads back.
            config[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetValue(this Dictionary<string, string> config, string key, double value)
        {
            // "R" keeps enough digits to read back the same double; 0.1 is written as "0.1".
            config[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static string GetString(this Dictionary<string, string> config, string key, string defaultValue)
        {
            string text;
            // A null dictionary gives the default as well.
            return config != null && config.TryGetValue(key, out text) ? text : defaultValue;
        }

        public static bool GetBoolean(this Dictionary<string, string> config, string key, bool defaultValue)
        {
            bool value;
            // A missing key yields null, which TryParse rejects, so the default is returned.
            return bool.TryParse(config.GetString(key, null), out value) ? value : defaultValue;
        }

        public static double GetDouble(this Dictionary<string, string> config, string key, double defaultValue)
        {
            double value;
            // Invariant culture, matching SetValue; "1,5" does not parse and gives the default.
            return double.TryParse(config.GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }
    }
}
