namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary>The data of a pool entry changed.</summary>
    public delegate void DataChangedHandler(IPoolEntryEx Sender);
}
