using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for clients that are configurable through string-based key-value-pairs.
    /// This is a simplistic approach and can therefore not handle e.g. different types or other aspects.
    /// 
    /// The keys should be readable, because they may be displayed in a list, that the user edits manually,
    /// so they need to understand the keys if that's possible.
    /// </summary>
    public interface IPWConfigViaKeyValuePairs
    {
        /// <summary>
        /// Get the current configuration. 
        /// 
        /// The keys and values are arbitrary but should be readable.
        /// </summary>
        /// <param name="config">The ordered dictionary with key and values of the client. The exact content must match
        /// what is needed in <see cref="SetConfig"/>. New keys can be added freely.</param>
        void GetConfig(ref Dictionary<string, string> config);

        /// <summary>
        /// Set the configuration. 
        /// </summary>
        /// <param name="config">Dictionary of string based key-value pairs of options.</param>
        void SetConfig(ref Dictionary<string, string> config);
    }
}
