// Stand-in for the engine's COM type library RecordingInterface: the kind of data a source holds
// (flags).
using System;

namespace RecordingInterface
{
    [Flags]
    public enum DataSourceDataType
    {
        eStateData = 0x1,
        eCommOnly = 0x2,
        DST_DOUBLE = 0x4,
        enumBoolean = 0x8,
        enumFloat = 0x10,
        enDouble = DST_DOUBLE,
        enString = 0x20,
    }
}
