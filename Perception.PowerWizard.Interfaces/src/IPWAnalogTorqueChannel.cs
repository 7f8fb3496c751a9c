/*
 * Extends a channel with analog torque settings: span, sensor, inversion, auto range and the
 * nominal torque.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A torque channel reading an analog torque signal.
    /// </summary>
    public interface IPWAnalogTorqueChannel : IPWChannel
    {
        double Span { get; set; }
        IReadOnlyList<double> AvailableSpans { get; }
        void SetSettings(bool enabled, string name, string units, Color color);
        /// <summary>
        /// Redeclared with a setter; through IPWChannel the sensor can only be read.
        /// </summary>
        new string Sensor { get; set; }
        IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);
        bool InvertTorque { get; set; }
        bool InvertTorquePossible { get; }
        bool AutoRangeEnabled { get; set; }
        double NominalTorque { get; }
    }
}
