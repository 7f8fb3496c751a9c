using System.Collections.Generic;
using Perception.PowerWizard.Interfaces;

namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The channel settings the measurement uncertainty of an electrical measurement method is
    /// computed from.
    /// </summary>
    public interface IMUSettingsElectrical : IMUSettings, IMUCommonUserSettings, IMUUserSettingsElectrical
    {
        double VoltageSpan { get; }
        double CurrentSpan { get; }
        double CurrentFilterFrequency { get; }
        PWFilterTypes CurrentFilterType { get; }
        double VoltageFilterFrequency { get; }
        PWFilterTypes VoltageFilterType { get; }
        IReadOnlyList<IBaseSensor> BurdenResistors { get; }
        IReadOnlyList<double> CurrentChannelAmplifierSpans { get; }

        /// <summary>Whether the phase's voltage and current channels sit together as the uncertainty computation needs.</summary>
        bool ValidatePhaseCompanionChannelsForMU(int Phase, out Perception.Interfaces.ProblemType? Reason);

        bool ValidatePhaseSideMURecorder(Perception.PowerWizard.Interfaces.PWSignalType SignalType, int PhaseSide, out Perception.Interfaces.ProblemType? Reason);

        bool ValidatePhaseSideMUSensor(Perception.PowerWizard.Interfaces.PWSignalType SignalType, int PhaseSide, out Perception.Interfaces.ProblemType? Reason);
    }

}
