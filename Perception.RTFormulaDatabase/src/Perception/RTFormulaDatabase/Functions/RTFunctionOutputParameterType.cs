using System;

namespace Perception.RTFormulaDatabase.Functions
{
    /// <summary>The kinds of values a real-time function can give.</summary>
    [Flags]
    public enum RTFunctionOutputParameterType
    {
        None = 0,
        Scalar = 0x1,
        SyncSamples = 0x2,
        AsyncSamples = 0x4,
        SyncBool = 0x10,
        AsyncBool = 0x20,
        Cycles = 0x40,
        VoidSync = 0x200,
        VoidAsync = 0x400,
    }
}
