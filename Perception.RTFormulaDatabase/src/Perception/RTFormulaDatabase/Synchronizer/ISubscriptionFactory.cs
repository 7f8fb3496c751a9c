namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>Makes subscriptions to data sources of the data pool.</summary>
    public interface ISubscriptionFactory
    {
        /// <summary>A min/max subscription to the pool entry of that name; null when the pool holds none.</summary>
        IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, double history, double lengthInSeconds, double interval, int numberOfResults);
    }
}
