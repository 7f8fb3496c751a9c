// Stand-in for the engine's COM type library DataSrcManager: PoolEntries, the pool's entries by
// their full dotted name.
namespace DataSrcManager
{
    public interface PoolEntries : IPoolEntries
    {
        /// <summary>The entry of that name; the pool makes an empty one for a new name.</summary>
        PoolEntry this[string name] { get; }

        /// <summary>True when the pool has an entry of that name.</summary>
        bool EntryExists(string name);
    }
}
