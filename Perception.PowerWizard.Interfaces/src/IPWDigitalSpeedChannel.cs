using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.ILO.Engine;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// A speed channel counting encoder pulses (A/B and reference pulse).
    /// </summary>
    public interface IPWDigitalSpeedChannel : IPWChannel
    {
        double Span { get; set; }
        IReadOnlyList<double> AvailableSpans { get; }
        void SetSettings(bool enabled, string name, string units, Color color);
        /// <summary>
        /// This hides the read-only IPWChannel.Sensor with a settable one; code holding an
        /// IPWChannel reaches the base getter.
        /// </summary>
        new string Sensor { get; set; }
        IReadOnlyList<Tuple<string, string>> GetAvailableSensors(PWSensorRequirementType sensorRequirement);
        bool UseReferencePulse { get; set; }
        bool InvertReferencePulse { get; set; }
        double ReferencePulseAngleOffset { get; set; }
        /// <summary>
        /// The three pulse channels are read-only here; this channel exposes them.
        /// </summary>
        IPWEventBitChannel A_Pulse_Channel { get; }
        IPWEventBitChannel B_Pulse_Channel { get; }
        IPWEventBitChannel Ref_Pulse_Channel { get; }
        bool InvertSpeed { get; set; }
        bool InvertSpeedPossible { get; }
        PWMinimumPulseWidth MinimumPulseWidth { get; set; }
        double PulsesPerRotation { get; }
        int Precision { get; }
        CtrlRecorder Recorder { get; }
    }
}
