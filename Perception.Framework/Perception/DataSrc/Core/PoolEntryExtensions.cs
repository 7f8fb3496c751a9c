namespace Perception.DataSrc.Core
{
    /// <summary>
    /// Finds a pool entry from its name.
    /// </summary>
    public static class PoolEntryExtensions
    {
        public static PoolEntryEx GetPoolEntry(this string name)
        {
            return PoolEntryEx.GetPoolEntry(name);
        }
    }
}
