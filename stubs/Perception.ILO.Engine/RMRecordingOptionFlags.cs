// Stand-in for the engine's recording option bits (COM type library Perception.ILO.Engine).
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum RMRecordingOptionFlags
    {
        None = 0,
        ContSingle = 0x1,
        ContContinuous = 0x2,
        CreateCont = 0x4,
        StartSuspended = 0x8,
        SaveSettings = 0x10,
        CreateSingleFile = 0x20,
    }
}
