using System;

namespace Perception.RTFormulaDatabase.Functions
{
    /// <summary>The kinds of values a real-time function argument may be; a parameter allows several.</summary>
    [Flags]
    public enum RTFunctionInputParameterType
    {
        None = 0,
        Scalar = 0x1,
        SyncSamples = 0x2,
        AsyncSamples = 0x4,
        CANSamples = 0x8,
        SyncBool = 0x10,
        AsyncBool = 0x20,
        Cycles = 0x40,
        SyncEventInput = 0x80,
        TcAngle = 0x100,
    }
}
