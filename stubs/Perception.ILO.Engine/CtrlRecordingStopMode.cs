// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): what ends a
// recording.
using System;

namespace Perception.ILO.Engine
{
    [Flags]
    public enum CtrlRecordingStopMode
    {
        None = 0,
        /// <summary>Stops after the recording's duration.</summary>
        TimeBased = 0x1,
        /// <summary>Stops after a number of revolutions.</summary>
        RevolutionBased = 0x2,
        /// <summary>Stops when the recording memory is full.</summary>
        StopAtMemSize = 0x4,
        /// <summary>Empties the acquisition buffers on stop.</summary>
        CRSMClearFIFOsOnStop = 0x8,
    }
}
