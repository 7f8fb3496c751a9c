/*
 * Extends a channel with current measurement settings: span, sensor, inversion, amplifier span,
 * auto range and the recorder it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.ILO.Engine;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A channel measuring current (directly or through a sensor).
    /// </summary>
    public interface IPWCurrentChannel : IPWChannel
    {
        double Span { get; set; }
        IReadOnlyList<double> AvailableSpans { get; }
        void SetSettings(bool enabled, string name, string units, Color color);
        /// <summary>
        /// Redeclared with a setter; through IPWChannel the sensor can only be read.
        /// </summary>
        new string Sensor { get; set; }
        IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);
        bool InvertCurrent { get; set; }
        bool InvertCurrentPossible { get; }
        double AmplifierSpan { get; }
        bool AutoRangeEnabled { get; set; }
        CtrlRecorder Recorder { get; }
    }
}
