// Stand-in for the engine's COM type library DataSrcManager: PoolEntries, the pool's entries by
// their full dotted name.
namespace DataSrcManager
{
    public interface PoolEntries : IPoolEntries
    {
        /// <summary>The entry of that name; the pool makes an empty one for a new name.</summary>
        PoolEntry this[string name] { get; }

        /// <summary>Whether an entry of that name is in the pool.</summary>
        bool EntryExists(string name);

        /// <summary>The names that match the pattern ('*' any characters, '?' one) and whose entry type shares a flag with the given one.</summary>
        void GetNames(string pattern, PoolEntryType entryType, out System.Array names);

        /// <summary>Puts an entry of that name and type in the pool (as a data source does that publishes its data) and tells of it.</summary>
        void Add(string name, PoolEntryType entryType);

        /// <summary>Takes the entry of that name from the pool and tells of it.</summary>
        void Remove(string name);

        /// <summary>Entries were added to the pool; their names are given.</summary>
        event PoolEntriesChangedEventHandler EntriesAdded;

        /// <summary>Entries were removed from the pool; their names are given.</summary>
        event PoolEntriesChangedEventHandler EntriesRemoved;
    }
}
