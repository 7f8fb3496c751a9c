// Stand-in for the engine's COM type library DataSrcManager: IPoolEntry, an entry of the data pool as an interface.
namespace DataSrcManager
{
    public interface IPoolEntry
    {
        string Name { get; }
        PoolEntryType EntryType { get; set; }
        RecordingInterface.IDataSrc DataSource { get; set; }
    }
}
