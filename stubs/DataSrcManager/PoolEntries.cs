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
    }
}
