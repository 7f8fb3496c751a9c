using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface to qquire setup requirements for your block.
    /// </summary>
    public interface IPWConfigurationSetupRequirements
    {
        /// <summary>
        /// Gets a single integer configuration the interface provides
        /// </summary>
        /// <param name="requestedCapability">Requested configuration</param>
        /// <returns>Value for the configuration</returns>
        int GetCapability(PWCapsInt requestedCapability);

        /// <summary>
        /// Gets a list of integer configurations.
        /// </summary>
        /// <returns>List of configurations</returns>
        IReadOnlyList<PWCapsInt> GetRequiredIntegerCapabilities();

        /// <summary>
        /// Gets a single double configuration the interface provides
        /// </summary>
        /// <param name="requestedCapability">Requested configuration</param>
        /// <returns>Value for the configuration</returns>
        double GetCapability(PWCapsDouble requestedCapability);

        /// <summary>
        /// Gets a list of double configurations.
        /// </summary>
        /// <returns>List of configurations</returns>
        IReadOnlyList<PWCapsDouble> GetRequiredDoubleCapabilities();
       
        /// <summary>
        /// Gets a single boolean configuration the interface provides
        /// </summary>
        /// <param name="requestedCapability">Requested configuration</param>
        /// <returns>Value for the configuration</returns>
        bool GetCapability(PWCapsBool requestedCapability);

        /// <summary>
        /// Gets a list of Boolean configurations.
        /// </summary>
        /// <returns>List of configurations</returns>
        IReadOnlyList<PWCapsBool> GetRequiredBooleanCapabilities();
    }
}
