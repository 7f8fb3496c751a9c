using System.Collections.Generic;

namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The sensor and channel settings the measurement uncertainty of a mechanical measurement
    /// method is computed from, one list entry per side.
    /// </summary>
    public interface IMUSettingsMechanical : IMUSettings, IMUCommonUserSettings, IMUUserSettingsMechanical
    {
        IReadOnlyList<double> NominalTorque { get; }
        IReadOnlyList<double> MeasurementTime { get; }
        IReadOnlyList<double> PulsesPerRotation { get; }
        IReadOnlyList<double> TorqueSensorFrequency { get; }
        double TorqueSpan { get; }
        IReadOnlyList<double> LongitudinalForceLoadLimit { get; }
        IReadOnlyList<double> LateralForceLoadLimit { get; }
        IReadOnlyList<double> BendingTorqueLoadLimit { get; }
        IReadOnlyList<double> SpeedPrecision { get; }
        IReadOnlyList<int> FrequencyPrescaling { get; }
        double AcquisitionSampleRateFast { get; }

        /// <summary>Whether the recorder of the side's channel of that signal kind serves the uncertainty computation.</summary>
        bool ValidatePhaseSideMURecorder(Perception.PowerWizard.Interfaces.PWSignalType SignalType, int PhaseSide, out Perception.Interfaces.ProblemType? Reason);

        bool ValidatePhaseSideMUSensor(Perception.PowerWizard.Interfaces.PWSignalType SignalType, int PhaseSide, out Perception.Interfaces.ProblemType? Reason);

        bool ValidateSideMUWorkingRange(int Side, out Perception.Interfaces.ProblemType? Reason);

        bool ValidateSideMUParasiticLoad(int Side, out Perception.Interfaces.ProblemType? Reason);

        bool ValidateSideMUMeasuringTime(int sideIdx, out Perception.Interfaces.ProblemType? Reason, out double MinMeasuringTime);
    }

}
