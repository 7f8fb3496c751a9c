/*
 * Exposes one analog channel through the current, voltage, analog speed and analog torque
 * interfaces. Each interface maps onto the same inherited auto-range, span, sensor and inversion
 * members, so a change made through one view shows in all four. The GetAvailableSensors
 * implementations differ only in the PWChannelType they pass on. The torque view adds
 * NominalTorque, derived from the selected sensor's capacity settings.
 */
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.SensorManagement;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
  class GHSVoltageAndCurrentChannel :
    GHSPowerChannel,
    IPWCurrentChannel,
    IPWVoltageChannel,
    IPWAnalogSpeedChannel,
    IPWAnalogTorqueChannel
  {
    /// <summary>
    /// The restrictor is handed unchanged to the GHSPowerChannel constructor.
    /// </summary>
    public GHSVoltageAndCurrentChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor) :
        base(channel, provider,capaRestrictor)
    {
    }

    #region IPWCurrentChannel

    bool IPWCurrentChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
    double IPWCurrentChannel.Span { get => Span; set => Span = value; }
    IReadOnlyList<double> IPWCurrentChannel.AvailableSpans => AvailableSpans;
    /// <summary>
    /// Passes the currently selected Sensor together with the new enabled state, name, units and
    /// color.
    /// </summary>
    void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
    {
      SetChannel(Channel,enabled, name, units, color, Sensor);
    }
    string IPWCurrentChannel.Sensor { get => Sensor; set => Sensor = value; }
    IReadOnlyList<Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
    {
      return GetAvailableSensors(PWChannelType.pwctCurrent, sensorRequirement);
    }

    /// <summary>
    /// The setter returns early when the value is unchanged, so no notification is raised. It
    /// raises only InvertCurrent, even though the voltage, speed and torque inversion properties
    /// read the same Invert value.
    /// </summary>
    bool IPWCurrentChannel.InvertCurrent { get => Invert;
      set
      {
        if (Invert == value) return;
        Invert = value;
        NotifyPropertyChanged(nameof(IPWCurrentChannel.InvertCurrent));
      }
    }
    bool IPWCurrentChannel.InvertCurrentPossible => this.InvertPossible;
    /// <summary>
    /// Only the current view exposes the amplifier span.
    /// </summary>
    double IPWCurrentChannel.AmplifierSpan => AmplifierSpan;
    CtrlRecorder IPWCurrentChannel.Recorder => Recorder;

    #endregion

    #region IPWVoltageChannel

    bool IPWVoltageChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
    double IPWVoltageChannel.Span { get => Span; set => Span = value; }
    IReadOnlyList<double> IPWVoltageChannel.AvailableSpans => AvailableSpans;

    void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
    {
      SetChannel(Channel,enabled, name, units, color, Sensor);
    }
    string IPWVoltageChannel.Sensor { get => Sensor; set => Sensor = value; }
    IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
    {
      return GetAvailableSensors(PWChannelType.pwctVoltage, sensorRequirement);
    }

    /// <summary>
    /// Shares Invert with the other views, and like them raises only its own property name on a
    /// real change.
    /// </summary>
    bool IPWVoltageChannel.InvertVoltage { get => Invert;
      set
      {
        if (Invert == value) return;
        Invert = value;
        NotifyPropertyChanged(nameof(IPWVoltageChannel.InvertVoltage));
      }
    }
    bool IPWVoltageChannel.InvertVoltagePossible => this.InvertPossible;
    CtrlRecorder IPWVoltageChannel.Recorder => Recorder;

    #endregion

    #region IPWAnalogSpeedChannel

    bool IPWAnalogSpeedChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
    double IPWAnalogSpeedChannel.Span { get => Span; set => Span = value; }
    IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans => AvailableSpans;

    void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
    {
      SetChannel(Channel, enabled, name, units, color, Sensor);
    }
    string IPWAnalogSpeedChannel.Sensor { get => Sensor; set => Sensor = value; }
    IReadOnlyList<Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
    {
      return GetAvailableSensors(PWChannelType.pwctAnalogSpeed, sensorRequirement);
    }

    /// <summary>
    /// The same pattern applies: no notification when the value is unchanged, and only InvertSpeed
    /// is raised.
    /// </summary>
    bool IPWAnalogSpeedChannel.InvertSpeed { get => Invert;
      set
      {
        if (Invert == value) return;
        Invert = value;
        NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.InvertSpeed));
      }
    }
    bool IPWAnalogSpeedChannel.InvertSpeedPossible => this.InvertPossible;

    #endregion

    #region IPWAnalogTorqueChannel

    bool IPWAnalogTorqueChannel.AutoRangeEnabled { get => AutoRangeEnabled; set => AutoRangeEnabled = value; }
    double IPWAnalogTorqueChannel.Span { get => Span; set => Span = value; }
    IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans => AvailableSpans;

    void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
    {
      SetChannel(Channel,enabled, name, units, color, Sensor);
    }
    string IPWAnalogTorqueChannel.Sensor { get => Sensor; set => Sensor = value; }
    IReadOnlyList<Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
    {
      return GetAvailableSensors(PWChannelType.pwctAnalogTorque, sensorRequirement);
    }

    bool IPWAnalogTorqueChannel.InvertTorque
    {
      get => Invert;
      set
      {
        if (Invert == value) return;
        Invert = value;
        NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.InvertTorque));
      }
    }
    bool IPWAnalogTorqueChannel.InvertTorquePossible => this.InvertPossible;

    /// <summary>
    /// Returns the larger magnitude of the positive and negative capacity, divided by the
    /// multiplier of the sensor's primary unit. For example, capacities 200 and -250 with
    /// multiplier 1 give 250, and with multiplier 1000 give 0.25. NaN is returned when there is no
    /// sensor manager, no sensor with that name, or either capacity is not a number.
    /// </summary>
    double IPWAnalogTorqueChannel.NominalTorque
    {
      get
      {
        var sensorManager = SensorManager.Instance;
        if (sensorManager != null)
        {
          // The sensor is looked up by the unique name held in Sensor.
          var sensor = sensorManager.GetSensorByUniqueName(Sensor);
          if (sensor != null)
          {
            sensor.GetSetting(PerceptionCommon.SensorSettingType.AnalogTorqueCapacityPositive, out object positive);
            sensor.GetSetting(PerceptionCommon.SensorSettingType.AnalogTorqueCapacityNegative, out object negative);
            sensor.GetSetting(PerceptionCommon.SensorSettingType.PrimaryPhysicalUnit, out object unitStr);
            double unit;
            // When the unit setting is not a string, the multiplier stays 1 and the capacities are
            // returned as stored.
            if (unitStr is string unitString)
            {
              Core.TechnicalUnits.UnitString m_unitLUT = null;
              m_unitLUT = Core.TechnicalUnits.UnitStrings.Instance[unitString];
              unit = m_unitLUT.Multiplier;
            }
            else
              unit = 1;
            // Both capacity settings must be set as doubles.
            if (positive is double pos && negative is double neg && !double.IsNaN(pos) && !double.IsNaN(neg))
              return System.Math.Max(System.Math.Abs(pos), System.Math.Abs(neg)) / unit;
          }
        }
        return double.NaN;
      }
    }

    #endregion
  }
}
