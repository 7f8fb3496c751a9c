using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public static class ConfigViaKeyValuePairsExtensions
    {
        /// <summary>
        /// Takes the entries the client handles (the keys its GetConfig writes) out of
        /// <paramref name="config"/>, so whoever passed it by ref sees what nobody handled.
        /// </summary>
        public static void RemoveHandledEntries(this IPWConfigViaKeyValuePairs client, Dictionary<string, string> config)
        {
            Dictionary<string, string> handled = null;
            client.GetConfig(ref handled);
            foreach (string key in handled.Keys)
                config.Remove(key);
        }
    }
}
