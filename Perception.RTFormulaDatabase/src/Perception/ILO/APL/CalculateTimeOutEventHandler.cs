namespace Perception.ILO.APL
{
    /// <summary>The block waited in vain for data and asks its owner to calculate.</summary>
    public delegate void CalculateTimeOutEventHandler(ISynchronizationBlock sender);
}
