using System;
using RecordingInterface;

namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary>
    /// An entry of the data pool as the displays see it: its data source, and live subscriptions to it.
    /// </summary>
    public interface IPoolEntryEx : IDisposable
    {
        /// <summary>
        /// The entry's name in the pool.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The data source the entry holds now.
        /// </summary>
        IDataSrc DataSource { get; }

        /// <summary>
        /// Raised when the entry gets another data source.
        /// </summary>
        event EventHandler DataSourceChanged;

        /// <summary>Raised with the entry when its data changes.</summary>
        event DataChangedHandler OnDataChanged;

        /// <summary>Raised with the entry when it gets another data source.</summary>
        event DataSourceChangedHandler OnDataSourceChanged;

        /// <summary>
        /// Subscribes to the entry's min/max values.
        /// </summary>
        IPoolEntryMinMaxSubscription SubscribeMinMax(int numberOfResults, double interval, MonitorTriggerMode triggerMode, double triggerLevel, int history);
    }
}
