using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Manages available cycle providers and the cycle providers already created.
    /// </summary>
    public interface IPWCycleProviderManager
    {
        /// <summary>
        /// List of currently available cycle providers (list of classes that can be created)
        /// </summary>
        IReadOnlyList<IPWCycleProviderInfo> AvailableProviders { get; }

        /// <summary>
        /// List of already created cycle providers in this diagram
        /// </summary>
        ObservableCollection<IPWCycleProvider> ExistingCycleProviders { get; }

        /// <summary>
        /// Create a cycle provider with the given info and add it to the diagram
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        IPWCycleProvider CreateCycleProvider(IPWCycleProviderInfo info);

        /// <summary>
        /// Removes the cycle provider from the diagram and disposes it. All connections to this provider in the
        /// complete setup are removed.
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        bool DeleteCycleProvider(IPWCycleProvider provider);

        /// <summary>
        /// The setup in which the cycle providers are added
        /// </summary>
        IPWSetup Parent { get; }
    }
}
