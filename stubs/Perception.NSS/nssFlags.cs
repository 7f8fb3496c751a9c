// Stand-in for the NSS structured-storage library (Perception.NSS): nssFlags, the open/create modes
// of storages and streams.
using System;

namespace Perception.NSS
{
    [Flags]
    public enum nssFlags
    {
        NONE = 0,
        READ = 0x1,
        WRITE = 0x2,
        CREATE = 0x4,
        OPENEXIST = 0x8,
    }
}
