/*
 * Voltage channel settings: a span with its list of available spans and an auto-range flag, and a
 * sensor chosen from name pairs filtered by a PWSensorRequirementType. It also has an inversion
 * flag with a read-only check of whether inversion is possible, one call setting enabled state,
 * name, units and color, and a CtrlRecorder.
 */
using Perception.ILO.Engine;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWVoltageChannel : IPWChannel
    {
        double Span { get; set; }

        IReadOnlyList<double> AvailableSpans { get; }

        void SetSettings(bool enabled, string name, string units, Color color);

        string Sensor { get; set; }

        IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);

        bool AutoRangeEnabled { get; set; }

        bool InvertVoltage { get; set; }

        bool InvertVoltagePossible { get; }

        CtrlRecorder Recorder { get; }
    }
}
