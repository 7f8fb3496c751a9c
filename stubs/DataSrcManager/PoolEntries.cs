// Stand-in for the engine's COM type library DataSrcManager: PoolEntries, the pool's entries by
// their full dotted name.
namespace DataSrcManager
{
    public interface PoolEntries
    {
        /// <summary>The entry of that name; the pool makes an empty one for a new name.</summary>
        PoolEntry this[string name] { get; }
        /// <summary>The names matching the pattern ('*' any text, '?' one character) of the entries of that type.</summary>
        void GetNames(string pattern, PoolEntryType entryType, out System.Array names);
    }
}
