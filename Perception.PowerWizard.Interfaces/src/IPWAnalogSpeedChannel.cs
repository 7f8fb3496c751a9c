using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for an analog catch-speed channel, that can be user-created.
    /// </summary>
    public interface IPWAnalogSpeedChannel : IPWChannel
    {
        /// <summary>
        /// The name of the used sensor (typically an aggregate as given by <see cref="IPWChannelAggregateProvider"/> or
        /// something like "AnalogChannel3"
        /// </summary>
        string Sensor { get; set; }

        /// <summary>
        /// Span of the pulse sensor
        /// </summary>
        double Span { get; set; }

        /// <summary>
        /// Settings of the speed channel
        /// </summary>
        void SetSettings(bool enabled, string name, string units, Color color);

        /// <summary>
        /// Available spans for the speed channel in units of the corresponding data provider.
        /// </summary>
        IReadOnlyList<double> AvailableSpans { get; }

        /// <summary>
        /// Get a collection of all available pulse sensors (channel aggregates or input signals)
        /// </summary>
        /// <param name="sensorRequirement">Requirement on the sensors. Typically only <see cref="PWSensorRequirementType.Any"/> is relevant.</param>
        /// <returns>Collection of sensors with a valid name of the sensor and a display name for it</returns>
        IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);

        /// <summary>
        /// Set and get whether the speed measured is displayed inverted or not.
        /// This allows to change the direction of rotation of the speed
        /// </summary>
        bool InvertSpeed { get; set; }
        /// <summary>
        /// Gets whether the speed inversion is possible. E.g. if the input signal is already the speed, this is not possible,
        /// as there is no pulse signal to invert.
        /// </summary>
        bool InvertSpeedPossible { get; }

        /// <summary>
        /// Enable or disable the auto ranging of the channel.
        /// </summary>
        bool AutoRangeEnabled { get; set; }
    }
}
