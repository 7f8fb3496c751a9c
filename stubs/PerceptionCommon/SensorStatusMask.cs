// Stand-in for the engine's COM type library PerceptionCommon: the enumeration SensorStatusMask with the members the program uses.
namespace PerceptionCommon
{
    [System.Flags]
    public enum SensorStatusMask
    {
        ACTIVATED = 0x1,
        AutoRange = 0x2,
        Calibrated = 0x4,
        CannotBeModified = 0x8,
        Connected = 0x10,
        NeedsAdaptation = 0x20,
        OutOfRange = 0x40,
        ReadOnly = 0x80,
        // Set by the current, counter and current-loop sensors on creation; not the ReadOnly bit that IsReadOnly tests.
        Readonly = 0x10000,
        SENSORSTATUS_SENSOR_OK = 0,
        TemporaryStatus = 0x100,
        Supported = 0,
        ENABLE = 0,
        Present = 0,
        DELETED = 0x200,
        FIXED = 0x400,
        Failed = 0x800,
        HAS_SUB_GROUPS = 0x1000,
        SENSOR_STATUS_CCQM = 0x2000,
        SENSOR_STATUS_SLAVE = 0x4000,
        SupportedObsolete = 0x8000,
    }
}
