using Perception.Cloud.SoftwareUpdate;

namespace Perception.Cloud.Interfaces
{
    /// <summary>
    /// Inteface representing all the information required to identify a software package to a provider
    /// </summary>
    public interface ISoftwarePackage
    {
        /// <summary>
        /// Get the name of the software in this package
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get the release type that this institute has been built for
        /// </summary>
        ReleaseType ReleaseType { get; }
    }
}
