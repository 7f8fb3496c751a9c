using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface used for data
    /// managers that e.g. project internal data managers as channel block manager and which are not only simple data sources
    /// (as file or remoting inputs).
    /// </summary>
    public interface IPWDataSourceManager
    {
        /// <summary>
        /// Get a collection of all available data sources
        /// </summary>
        ReadOnlyObservableCollection<IPWDataProvider> DataSources { get; }
    }
}
