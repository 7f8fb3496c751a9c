using System.Collections.Generic;

namespace Perception.PNRF.Settings
{
    /// <summary>
    /// Settings stored in a recording: engine settings or a mainframe's settings blob, with the
    /// mainframes they belong to and their raw bytes.
    /// </summary>
    public interface ISettingsInfo
    {
        SettingsInfoType SettingsType { get; }

        IReadOnlyList<string> MainframeNames { get; }

        byte[] Settings { get; }
    }
}
