using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;

namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The measurement uncertainty settings the user enters for a mechanical measurement method,
    /// one list entry per side.
    /// </summary>
    public interface IMUUserSettingsMechanical : IMUCommonUserSettings
    {
        IReadOnlyList<double> MinTorqueRange { get; set; }
        IReadOnlyList<double> MaxTorqueRange { get; set; }
        bool? ShareWorkingRange { get; set; }
        IReadOnlyList<double> LongitudinalForceMaxLoad { get; set; }
        IReadOnlyList<double> LateralForceMaxLoad { get; set; }
        IReadOnlyList<double> BendingTorqueMaxLoad { get; set; }
        IReadOnlyList<double> IrregularStress { get; set; }
        IReadOnlyList<bool> UseDefaultValue { get; set; }
        bool? ShareParasiticLoad { get; set; }
        Dictionary<PWSignalType, IReadOnlyList<string>> SensorAccuracy { get; set; }
    }
}
