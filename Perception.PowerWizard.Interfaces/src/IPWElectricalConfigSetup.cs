using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for the electrical config setup.
    /// </summary>
    public interface IPWElectricalConfigSetup : IPWConfigSetup, IPWConfigViaKeyValuePairs
    {
        /// <summary>
        /// Gets or sets the voltage span.
        /// </summary>
        double VoltageSpan { get; set; }
        /// <summary>
        /// Gets or sets the current span.
        /// </summary>
        double CurrentSpan { get; set; }
        /// <summary>
        /// Gets or sets whether the voltage filter is enabled or not.
        /// </summary>
        bool VoltageFilterEnabled { get; set; }
        /// <summary>
        /// Gets or sets the voltage filter frequency.
        /// </summary>
        double VoltageFilterFrequency { get; set; }
        /// <summary>
        /// Gets the available voltage filter frequencies.
        /// </summary>
        IReadOnlyList<double> AvailableVoltageFilterFrequencies { get; }
        /// <summary>
        /// Gets or sets whether the current filter is enabled or not.
        /// </summary>
        bool CurrentFilterEnabled { get; set; }
        /// <summary>
        /// Gets or sets the current filter frequency.
        /// </summary>
        double CurrentFilterFrequency { get; set; }
        /// <summary>
        /// Gets the available current filter frequencies.
        /// </summary>
        IReadOnlyList<double> AvailableCurrentFilterFrequencies { get; }
        /// <summary>
        /// Gets or sets whether the voltage input can be set to automatically detect the voltage range.
        /// </summary>
        bool AutoRangeEnabled_Voltage { get; set; }
        /// <summary>
        /// Gets or sets whether the current input can be set to automatically detect the current range.
        /// </summary>
        bool AutoRangeEnabled_Current { get; set; }
        /// <summary>
        /// Gets whether the filter can be turned off.
        /// </summary>
        bool FilterCanBeDisabled { get; }
        /// <summary>
        /// Gets the available current sensors.
        /// </summary>
        IReadOnlyList<string> CurrentSensors { get; }
        /// <summary>
        /// Gets the available voltage sensors.
        /// </summary>
        IReadOnlyList<string> VoltageSensors { get; }
    }
}
