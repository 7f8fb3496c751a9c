/*
 * Exposes an analog voltage-only channel through IPWVoltageChannel using explicit interface
 * members that forward to the GHSPowerChannel base, so these members are reachable only through
 * the interface.
 */
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
  /// <summary>
  /// Serves one analog channel that measures voltage only (no current amplifier) as a voltage input.
  /// </summary>
  class GHSVoltageOnlyChannel :
    GHSPowerChannel,
    IPWVoltageChannel
  {
    public GHSVoltageOnlyChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor) :
        base(channel, provider, capaRestrictor)
    {
    }

    #region IPWVoltageChannel

    bool IPWVoltageChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
    double IPWVoltageChannel.Span { get => Span; set => Span = value; }
    IReadOnlyList<double> IPWVoltageChannel.AvailableSpans => AvailableSpans;

    void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
    {
      // The channel's current Sensor is passed back unchanged, so applying these settings never
      // changes the sensor.
      SetChannel(Channel, enabled, name, units, color, Sensor);
    }
    string IPWVoltageChannel.Sensor { get => Sensor; set => Sensor = value; }
    IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
    {
      // Only sensors for the voltage channel type are offered, further filtered by the given
      // requirement.
      return GetAvailableSensors(PWChannelType.pwctVoltage, sensorRequirement);
    }

    bool IPWVoltageChannel.InvertVoltage { get => Invert;
      set
      {
        // An unchanged value raises nothing; a change is reported under the interface member's
        // name, not under Invert.
        if (Invert == value) return;
        Invert = value;
        NotifyPropertyChanged(nameof(IPWVoltageChannel.InvertVoltage));
      }
    }
    bool IPWVoltageChannel.InvertVoltagePossible => this.InvertPossible;
    CtrlRecorder IPWVoltageChannel.Recorder => Recorder;

    #endregion
  }
}
