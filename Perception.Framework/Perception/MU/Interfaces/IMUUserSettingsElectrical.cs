using System.Collections.Generic;

namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The measurement uncertainty settings the user enters for an electrical measurement method.
    /// </summary>
    public interface IMUUserSettingsElectrical : IMUCommonUserSettings
    {
        IReadOnlyList<double> CTCalibrationTimes { get; set; }
        bool? ShareCalibrationTime { get; set; }
    }
}
