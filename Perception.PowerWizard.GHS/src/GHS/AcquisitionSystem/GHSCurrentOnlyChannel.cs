using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.ILO.Engine;
using PerceptionCommon;
using Perception.SensorManagement;


namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    /// <summary>
    /// One acquisition channel exposed as current, analog speed and analog torque input; all three
    /// interfaces share the same base state, so a change made through one view shows in the others.
    /// </summary>
    internal class GHSCurrentOnlyChannel : GHSPowerChannel, IPWCurrentChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel
    {
        public GHSCurrentOnlyChannel(CtrlChannel channel, IPWHardwareProvider provider, AnalogChannelCapabilityRestrictor capaRestrictor)
            : base(channel, provider, capaRestrictor)
        {
        }


        #region IPWCurrentChannel

        bool IPWCurrentChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }
        double IPWCurrentChannel.Span { get { return Span; } set { Span = value; } }
        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans { get { return AvailableSpans; } }
        /// <summary>
        /// The currently selected sensor is passed along, so changing name, units or color keeps
        /// the sensor assignment.
        /// </summary>
        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color) { SetChannel(Channel, enabled, name, units, color, Sensor); }
        string IPWCurrentChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        /// <summary>
        /// The channel type passed here selects the sensor list for current; the speed and torque
        /// views pass their own types.
        /// </summary>
        IReadOnlyList<Tuple<string,string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement) { return GetAvailableSensors(PWChannelType.Current, sensorRequirement); }

        
        /// <summary>
        /// 20230923: Erlaubt es, die Stromkanalskalierung, die automatisch über den angeschlossenen Sensor gesetzt wird, umzudrehen.
        /// Dies gilt aber nur, wenn der Sensor keine Drehmomentempfindlichkeit an den Kanal weitergibt (Extra-Frequenzkarte mit 2 analogen Kanälen kann das).
        /// Es betrifft also nur den internen Stromkanal mit Frequenzmesskarte, da außer dort die analogen Stromkarten noch nicht Drehmoment unterstützen.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrent
        {
            get
            {
                return Invert;
            }
            set
            {
                // Returns early on an unchanged value so no change notification is raised.
                if (Invert == value)
                    return;
                Invert = value;
                // Invert is shared by all three interfaces, but only the name of the interface
                // used is reported, so listeners bound to InvertSpeed or InvertTorque are not
                // notified by this setter.
                NotifyPropertyChanged("InvertCurrent");
            }
        }
        bool IPWCurrentChannel.InvertCurrentPossible { get { return InvertPossible; } }
        double IPWCurrentChannel.AmplifierSpan { get { return AmplifierSpan; } }
        CtrlRecorder IPWCurrentChannel.Recorder { get { return Recorder; } }

        #endregion


        #region IPWAnalogSpeedChannel

        bool IPWAnalogSpeedChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }
        double IPWAnalogSpeedChannel.Span { get { return Span; } set { Span = value; } }
        IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans { get { return AvailableSpans; } }
        void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color) { SetChannel(Channel, enabled, name, units, color, Sensor); }
        string IPWAnalogSpeedChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        IReadOnlyList<Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement) { return GetAvailableSensors(PWChannelType.Speed, sensorRequirement); }

        
        /// <summary>
        /// 20230923: Erlaubt es, die Drehzahlkanalskalierung, die automatisch über den angeschlossenen Sensor gesetzt wird, umzudrehen.
        /// Kann man sinnvollerweise nur für Kanal 1 machen, denn Kanal 2 kann auch anders wieder umgedreht werden.
        /// Wird auch nicht von allen Driven Units (PWDriven) unterstützt.
        /// </summary>
        bool IPWAnalogSpeedChannel.InvertSpeed
        {
            get
            {
                return Invert;
            }
            set
            {
                if (Invert == value)
                    return;
                Invert = value;
                // Only "InvertSpeed" is raised here, although the current and torque views read
                // the same Invert value.
                NotifyPropertyChanged("InvertSpeed");
            }
        }
        bool IPWAnalogSpeedChannel.InvertSpeedPossible { get { return InvertPossible; } }

        #endregion


        #region IPWAnalogTorqueChannel

        bool IPWAnalogTorqueChannel.AutoRangeEnabled { get { return AutoRangeEnabled; } set { AutoRangeEnabled = value; } }
        double IPWAnalogTorqueChannel.Span { get { return Span; } set { Span = value; } }
        IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans { get { return AvailableSpans; } }
        void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, System.Drawing.Color color) { SetChannel(Channel, enabled, name, units, color, Sensor); }
        string IPWAnalogTorqueChannel.Sensor { get { return Sensor; } set { Sensor = value; } }
        IReadOnlyList<Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement) { return GetAvailableSensors(PWChannelType.Torque, sensorRequirement); }

        
        /// <summary>
        /// 20230222: Erlaubt es, die Drehmomentkanalskalierung, die automatisch über den angeschlossenen Sensor gesetzt wird, umzudrehen.
        /// Kann man sinnvollerweise nur für Kanal 1 machen, denn Kanal 2 kann auch anders wieder umgedreht werden.
        /// Wird auch nicht von allen Driven Units (PWDriven) unterstützt.
        /// </summary>
        bool IPWAnalogTorqueChannel.InvertTorque
        {
            get
            {
                return Invert;
            }
            set
            {
                if (Invert == value)
                    return;
                Invert = value;
                // Only "InvertTorque" is raised here, although the current and speed views read
                // the same Invert value.
                NotifyPropertyChanged("InvertTorque");
            }
        }
        bool IPWAnalogTorqueChannel.InvertTorquePossible { get { return InvertPossible; } }

        /// <summary>
        /// 20230713: Gibt ein Drehmomentnennwert des Kanals an, um für Lastsimulierung duch Drehmoment- statt Stomregelung für Anlasser verwendbar zu sein.
        /// Muss von verwendetem PW noch unterstützt werden, geht immerhin schon mal für PowerWizard either (PWDriven).
        /// Implizit wird immer von Drehmoment mit negativem Vorzeichen fürs Bremsen ausgegangen, d.h. positives Nennmoment muss übergeben werden zur Stabilität am OFP.
        /// </summary>
        double IPWAnalogTorqueChannel.NominalTorque 
        {
            get
            {
                // Falls back to NaN when no sensor manager exists, no sensor matches the selected
                // name, or the range check fails; callers must treat NaN as "no nominal torque".
                var sensorMgr = SensorManager.Instance;
                if (sensorMgr != null)
                {
                    ISensor sensor = sensorMgr.GetSensorByUniqueName(Sensor);
                    if (sensor != null)
                    {
                        object outputMax = null;
                        sensor.GetSetting(SensorSettingType.OutputMax, out outputMax);
                        object outputMin = null;
                        sensor.GetSetting(SensorSettingType.OutputMin, out outputMin);
                        object outputUnit = null;
                        sensor.GetSetting(SensorSettingType.OutputUnit, out outputUnit);

                        // Defaults to 1 so a sensor whose unit setting is not a string yields the
                        // raw output range unchanged.
                        double multiplier = 1;
                        if (outputUnit is string)
                        {
                            // The range is divided by the unit's multiplier to express it in the
                            // base unit.
                            var unitstring = Perception.Core.TechnicalUnits.UnitStrings.Instance[(string)outputUnit];
                            multiplier = unitstring.Multiplier;
                        }

                        // Only the larger absolute value of the output range is used.
                        if (outputMax is double max && outputMin is double min && !double.IsNaN(min) && !double.IsNaN(max))
                            return Math.Max(Math.Abs(min), Math.Abs(max)) / multiplier;
                    }
                }
                return double.NaN;
            }
        }

        #endregion

    }
}
