namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary>A pool entry got another data source.</summary>
    public delegate void DataSourceChangedHandler(IPoolEntryEx Sender);
}
