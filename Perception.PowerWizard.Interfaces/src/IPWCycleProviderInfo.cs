using System;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Information about a cycle provider
    /// </summary>
    public interface IPWCycleProviderInfo
    {
        /// <summary>
        /// Name of the cycle provider
        /// </summary>
        string Name { get; }

        /// <summary>
        /// A description of the cycle provider
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Creates an instance of the cycle provider
        /// </summary>
        IPWCycleProvider CreateProvider();

        /// <summary>
        /// Type of the cycle provider
        /// </summary>
        Type ProviderType { get; }
    }
}
