/*
 * Looks up the pool entry for a source name and wraps it in a MinMaxSubscription with the given
 * settings, or returns null for an unknown name. The subscription holds one reference and polls
 * only after Start.
 */
using Perception.DataSrc.Core;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>Makes min/max subscriptions to the entries of the engine's data pool.</summary>
    public class SubscriptionFactory : ISubscriptionFactory
    {
        public IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, double history, double lengthInSeconds, double interval, int numberOfResults)
        {
            PoolEntryEx poolEntry = PoolEntryEx.GetPoolEntry(sourceName);
            if (poolEntry == null)
                return null;
            return new MinMaxSubscription(poolEntry, groupName, history, lengthInSeconds, interval, numberOfResults);
        }
    }
}
