// Stand-in for the engine's COM type library DataSrcManager: what a pool entry holds.
namespace DataSrcManager
{
    public enum PoolEntryType
    {
        PoolEntryNone = 0,
        DataSource = 1,
        Value = 2,
        Curve = 4,
        Real = 8,
        PoolEntryFile = 16,
        PoolEntryFilePair = 32,
    }
}
