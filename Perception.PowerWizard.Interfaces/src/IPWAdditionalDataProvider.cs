using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for additional data providers, that e.g. are not available as regular blocks in a diagram.
    /// </summary>
    public interface IPWAdditionalDataProvider
    {
        /// <summary>
        /// Collection of data providers
        /// </summary>
        ReadOnlyObservableCollection<IPWDataProvider> AdditionalDataProviders { get; }
    }
}
