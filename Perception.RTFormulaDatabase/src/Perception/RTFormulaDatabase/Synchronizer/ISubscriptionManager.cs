namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>Shares subscriptions by source name among the blocks that read them.</summary>
    public interface ISubscriptionManager
    {
        IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, bool exclude);
        void Unregister(ISubscriptionBase subscription);
    }
}
