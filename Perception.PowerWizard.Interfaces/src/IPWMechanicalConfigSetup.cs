/*
 * Speed and torque channel configuration that is also a config setup and can be configured through
 * key-value pairs. Speed and torque each get an auto-range flag, a span, a filter enable flag and
 * frequency, and a minimum pulse width. The matching Available lists offer filter frequencies,
 * FilterCanBeDisabled reports whether a filter can be disabled, and read-only lists name the
 * sensors.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWMechanicalConfigSetup : IPWConfigSetup, IPWConfigViaKeyValuePairs
    {
        bool AutoRangeEnabled_Speed { get; set; }

        bool AutoRangeEnabled_Torque { get; set; }

        double SpeedSpan { get; set; }

        double TorqueSpan { get; set; }

        bool SpeedFilterEnabled { get; set; }

        double SpeedFilterFrequency { get; set; }

        IReadOnlyList<double> AvailableSpeedFilterFrequencies { get; }

        bool TorqueFilterEnabled { get; set; }

        double TorqueFilterFrequency { get; set; }

        IReadOnlyList<double> AvailableTorqueFilterFrequencies { get; }

        bool FilterCanBeDisabled { get; }

        PWMinimumPulseWidth SpeedMinimumPulseWidth { get; set; }

        PWMinimumPulseWidth TorqueMinimumPulseWidth { get; set; }

        IReadOnlyList<string> TorqueSensors { get; }

        IReadOnlyList<string> SpeedSensors { get; }

        /// <summary>
        /// Pole pair count, which also appears on the digital-speed mechanical measurement method.
        /// </summary>
        int NrPolePairs { get; set; }
    }
}
