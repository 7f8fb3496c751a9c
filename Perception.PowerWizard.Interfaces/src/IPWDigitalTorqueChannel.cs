using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a digital torque channel.
    /// </summary>
    public interface IPWDigitalTorqueChannel : IPWChannel
    {
        /// <summary>
        /// Gets or sets the torque span to use.
        /// </summary>
        double Span { get; set; }

        /// <summary>
        /// Gets the available torque spans.
        /// </summary>
        IReadOnlyList<double> AvailableSpans { get; }

        /// <summary>
        /// Set the settings for the channel.
        /// </summary>
        /// <param name="enabled">Enable the channel for acquisition. True to enable, false to disable.</param>
        /// <param name="name">The name of the channel. Can only contain letters and digits.</param>
        /// <param name="units">The units of the channel.</param>
        /// <param name="color">The color use for analog and scope traces.</param>
        void SetSettings(bool enabled, string name, string units, Color color);

        /// <summary>
        /// Gets or sets the sensor such as MTS
        /// </summary>
        string Sensor { get; set; }

        /// <summary>
        /// Retrieves a tuple list of the name and description of the possible sensors to select.
        /// </summary>
        IReadOnlyList<System.Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);

        /// <summary>
        /// Gets the raw data collected through the pulse input.
        /// </summary>
        IPWEventBitChannel Raw_Pulse_Channel { get; }
        /// <summary>
        /// Whether to invert the torque on the pulse input, to reverse the sign.
        /// </summary>
        bool InvertTorque { get; set; }
        /// <summary>
        /// Tells whether InvertTorque can be used with the current channel setup. Check it before
        /// setting InvertTorque, because the sign reversal on the pulse input may not be offered by
        /// every configuration.
        /// </summary>
        bool InvertTorquePossible { get; }
        /// <summary>
        /// Gets or sets the minimum pulse width.
        /// </summary>
        PWMinimumPulseWidth MinimumPulseWidth { get; set; }

        /// <summary>
        /// Gets or sets the measuring time to use to calculate the torque.
        /// </summary>
        double MeasuringTime { get; set; }
        /// <summary>
        /// Available measuring times for calculating the torque.
        /// </summary>
        IReadOnlyList<double> AvailableMeasuringTimes { get; }

        /// <summary>
        /// The digital torque channel range.
        /// </summary>
        double NominalTorque { get; }

        /// <summary>
        /// Gets the frequency prescaling factor used for the digital torque channel.
        /// </summary>
        int FrequencyPrescaling { get; }
    }
}
