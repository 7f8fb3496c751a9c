using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;

namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The hardware a measurement method's measurement uncertainty is computed for: recorders and
    /// sensors per signal type (one entry per phase/side), the cycle provider and the validity of
    /// the whole setup.
    /// </summary>
    public interface IMUSettings
    {
        MUErrors ValidMUSettings { get; }
        Dictionary<PWSignalType, IReadOnlyList<RecorderType>> MURecorders { get; }
        Dictionary<PWSignalType, IReadOnlyList<string>> RecorderName { get; }
        Dictionary<PWSignalType, IReadOnlyList<IBaseSensor>> Sensors { get; }
        Dictionary<PWSignalType, IReadOnlyList<string>> SensorsNames { get; }
        IPWCycleProvider CycleProvider { get; }
    }
}
