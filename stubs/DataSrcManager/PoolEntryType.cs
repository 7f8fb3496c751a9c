// Stand-in for the engine's COM type library DataSrcManager: the kinds of entries of the data source pool.
using System;

namespace DataSrcManager
{
    [Flags]
    public enum PoolEntryType
    {
        Value = 0x1,
        Curve = 0x2,
        Real = 0x4,
    }
}
