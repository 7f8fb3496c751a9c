using System.Linq;
using Perception.Cloud.SoftwareUpdate;

namespace Perception.Cloud.Interfaces
{
    /// <summary>
    /// Callback provider that allows the update provider extract custom information from a UI thread.
    /// </summary>
    public interface IUpdateCheckCallback
    {
        /// <summary>
        /// Get or set whether the UI should keep the provider in auto-upadte check mode (will keep checking after an interval)
        /// </summary>
        bool AutoCheck { get; set; }
        /// <summary>
        /// Get the current version of the software in question that is about to check for updates
        /// </summary>
        PerceptionVersion CurrentVersion { get; }//needed for manual update check

        /// <summary>
        /// Get or set the release types that this software is configured to accept
        /// </summary>
        ReleaseType AllowedReleaseTypes { get; set; }
        /// <summary>
        /// Get the name of the application calling the Update departement
        /// </summary>
        string ApplicationName { get; }
    }
}
