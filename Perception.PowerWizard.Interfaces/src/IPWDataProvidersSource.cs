using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Offers data providers, and tells registered callbacks when their names change.
    /// </summary>
    public interface IPWDataProvidersSource
    {
        IReadOnlyList<IPWDataProvider> AvailableAsyncDataProviders { get; }
        IReadOnlyList<IPWDataProvider> AvailableSignalDataProviders { get; }

        void RegisterDataProvidersRenameCallback(IPWDataProvidersRename callback);
        void UnregisterDataProvidersRenameCallback(IPWDataProvidersRename callback);
    }
}
