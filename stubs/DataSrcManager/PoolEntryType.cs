// Stand-in for the engine's COM type library DataSrcManager: what a pool entry holds, and how it is fed (measured
// each cycle, or now and then).
namespace DataSrcManager
{
    [System.Flags]
    public enum PoolEntryType
    {
        PoolEntryNone = 0,
        DataSource = 1,
        Value = 2,
        Curve = 4,
        Real = 8,
        PoolEntryMeasured = 0x10,
        PoolEntry_NonCyclic = 0x20,
        PoolEntryFile = 0x40,
        PoolEntryFilePair = 0x80,
        AllEntries = 0xFF,
        deptSignal = 256,
    }
}
