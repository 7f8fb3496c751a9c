using RecordingInterface;

namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary>
    /// A live min/max subscription to a pool entry; it is itself an entry whose data source holds the subscribed data.
    /// </summary>
    public interface IPoolEntryMinMaxSubscription : IPoolEntryEx
    {
        /// <summary>
        /// Ends the subscription.
        /// </summary>
        void CancelSubscription();

        /// <summary>
        /// Changes the subscription's settings while it runs.
        /// </summary>
        void ModifySubscription(int numberOfResults, MonitorTriggerMode triggerMode, double interval, double triggerLevel, int history);
    }
}
