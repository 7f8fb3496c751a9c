// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): which rates of a
// timebase group are stored, as flags.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRateStorageSelection
    {
        None = 0,
        useSampleRate = 0x1,
        useReducedSampleRate = 0x2,
    }
}
