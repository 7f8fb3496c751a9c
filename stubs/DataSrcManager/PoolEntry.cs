// Stand-in for the engine's COM type library DataSrcManager: PoolEntry, one named place in the
// data pool that can hold a data source.
using RecordingInterface;

namespace DataSrcManager
{
    public interface PoolEntry : IPoolEntry
    {
        string Name { get; }
        PoolEntryType EntryType { get; set; }
        IDataSrc DataSource { get; set; }
        /// <summary>The value of a value entry (a number or a text).</summary>
        object Value { get; set; }
        string Unit { get; set; }
        void RemoveDataSource(object dataSource);
        void Rename(string newName, out PoolEntry renamedEntry);

        /// <summary>Raised when the data of the entry's source changed.</summary>
        event PoolEntryEventHandler DataChanged;

        /// <summary>Raised when the entry got another (or no) data source.</summary>
        event PoolEntryEventHandler DataSourceChanged;
    }
}
