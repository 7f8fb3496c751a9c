// Stand-in for the NSS library's open/create flags (Perception.NSS.nssFlags).
using System;

namespace Perception.NSS
{
    [Flags]
    public enum nssFlags
    {
        READ = 0x1,
        WRITE = 0x2,
        UPDATE = 0x4,
        CREATE = 0x8,
        OPENEXIST = 0x10,
        ATOMIC = 0x20,
        COMPRESS = 0x40,
        ECC = 0x80,
        NOTRAILERCREATE = 0x100,
        STORAGE = 0x1000,
        STREAM = 0x2000,
    }
}
