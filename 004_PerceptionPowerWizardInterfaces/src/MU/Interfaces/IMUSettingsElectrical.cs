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
    }
}
