using System;

namespace Perception.Common
{
    /// <summary>Why the program is busy and must not change its workbench.</summary>
    [Flags]
    public enum BusyReason
    {
        None = 0,
        RecordingActive = 1,
        StorageActive = 2,
    }
}
