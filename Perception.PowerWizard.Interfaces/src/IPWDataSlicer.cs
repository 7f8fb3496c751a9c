using System;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Slices the acquired data into the intervals that are averaged.
    /// </summary>
    public interface IPWDataSlicer : IDisposable
    {
        IReadOnlyList<IPWDataProvider> RegisteredDataProviders { get; }

        IReadOnlyList<IPWDataNotifier> RegisteredDataNotifiers { get; }

        void RegisterDataNotifiers(IReadOnlyList<IPWDataNotifier> dataNotifiers);

        void UnregisterDataNotifiers(IReadOnlyList<IPWDataNotifier> dataNotifiers);

        void RegisterConsumer(IPWDataConsumer consumer);

        void UnregisterConsumer(IPWDataConsumer consumer);

        /// <summary>
        /// Seconds without new data after which the slicer hands on what it has.
        /// </summary>
        double TimeoutSeconds { get; set; }

        void Start();

        void Stop();
    }
}
