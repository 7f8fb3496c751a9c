/*
 * Implements a demo channel that acts as both a digital speed channel and a digital torque
 * channel, with no hardware behind it. Each interface member is written explicitly. Most keep a
 * value in a field and raise a property-change notification through the base class when set. Some
 * settings, such as spans and minimum pulse widths, have a separate field per interface, while the
 * sensor name is shared by both. Members tied to hardware return fixed values: null pulse channels
 * and sensor lists, NaN for pulses per rotation and nominal torque, and one for prescaling and
 * precision.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    [ExcludeFromCodeCoverage]
    class DemoPowerWizardChannelDigitalSpeedAndTorque : DemoPowerWizardChannel, IPWDigitalSpeedChannel, IPWDigitalTorqueChannel
    {
        private PWMinimumPulseWidth _speedMinimumPulseWidth;
        private PWMinimumPulseWidth _torqueMinimumPulseWidth;
        /// <summary>
        /// Speed and torque keep their own spans, but both setters raise the name Span, so a
        /// listener cannot tell from the name which one changed.
        /// </summary>
        private double _torqueSpan = 10;
        private double _speedSpan = 2;

        private List<double> _availableTorqueSpans = new List<double>() { 10, 20, 100 };
        private List<double> _availableSpeedSpans = new List<double>() { 10, 20, 100 };

        /// <summary>
        /// Offered through AvailableMeasuringTimes. The torque measuring time itself starts at NaN
        /// and stays NaN until it is set.
        /// </summary>
        private List<double> _availableMeasuringTimes = new List<double>() { 0, 1, 5, 10, 50, 100 };
        private double _measurementTime = double.NaN;

        /// <summary>
        /// Shared by both Sensor properties, so setting the torque sensor also changes what the
        /// speed sensor returns.
        /// </summary>
        private string _sensorName = string.Empty;
        private bool _useReferencePulse;
        private bool _invertReferencePulse;
        private double _referencePulseAngleOffset;

        public DemoPowerWizardChannelDigitalSpeedAndTorque(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider) : base(owner, provider)
        {
        }


        #region IPWDigitalSpeedChannel

        double IPWDigitalSpeedChannel.Span
        {
            get { return _speedSpan; }
            set { _speedSpan = value; NotifyPropertyChanged("Span"); }
        }

        double IPWDigitalTorqueChannel.Span
        {
            get { return _torqueSpan; }
            set { _torqueSpan = value; NotifyPropertyChanged("Span"); }
        }

        IReadOnlyList<double> IPWDigitalSpeedChannel.AvailableSpans
        {
            get { return _availableSpeedSpans; }
        }

        IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableSpans
        {
            get { return _availableTorqueSpans; }
        }

        void IPWDigitalSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        void IPWDigitalTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        /// <summary>
        /// Returns null rather than an empty list, so callers reading the result must handle null.
        /// </summary>
        IReadOnlyList<Tuple<string, string>> IPWDigitalSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        IReadOnlyList<Tuple<string, string>> IPWDigitalTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        string IPWDigitalSpeedChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                // String.Compare returns zero for equal names, so setting the same name again, for
                // example empty to empty, raises no notification. Null compared with null also
                // counts as equal.
                if (String.Compare(_sensorName, value) == 0)
                {
                    return;
                }
                _sensorName = value;

                NotifyPropertyChanged("Sensor");
            }
        }

        string IPWDigitalTorqueChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (String.Compare(_sensorName, value) == 0)
                {
                    return;
                }
                _sensorName = value;

                NotifyPropertyChanged("Sensor");
            }
        }

        /// <summary>
        /// Unlike Sensor, these setters raise a notification even when the new value equals the old
        /// one.
        /// </summary>
        bool IPWDigitalSpeedChannel.UseReferencePulse
        {
            get { return _useReferencePulse; }
            set { _useReferencePulse = value; NotifyPropertyChanged("UseReferencePulse"); }
        }

        bool IPWDigitalSpeedChannel.InvertReferencePulse
        {
            get { return _invertReferencePulse; }
            set { _invertReferencePulse = value; NotifyPropertyChanged("InvertReferencePulse"); }
        }

        double IPWDigitalSpeedChannel.ReferencePulseAngleOffset
        {
            get { return _referencePulseAngleOffset; }
            set { _referencePulseAngleOffset = value; NotifyPropertyChanged("ReferencePulseAngleOffset"); }
        }

        /// <summary>
        /// All pulse channels, including the torque raw pulse channel, are null in this demo.
        /// </summary>
        IPWEventBitChannel IPWDigitalSpeedChannel.A_Pulse_Channel
        {
            get { return null; }
        }

        IPWEventBitChannel IPWDigitalSpeedChannel.B_Pulse_Channel
        {
            get { return null; }
        }

        IPWEventBitChannel IPWDigitalSpeedChannel.Ref_Pulse_Channel
        {
            get { return null; }
        }

        IPWEventBitChannel IPWDigitalTorqueChannel.Raw_Pulse_Channel
        {
            get { return null; }
        }

        /// <summary>
        /// Plain auto-properties: setting InvertSpeed or InvertTorque stores the value but raises
        /// no notification.
        /// </summary>
        bool IPWDigitalSpeedChannel.InvertSpeed { get; set; }

        bool IPWDigitalSpeedChannel.InvertSpeedPossible
        {
            get { return false; }
        }

        bool IPWDigitalTorqueChannel.InvertTorque { get; set; }

        bool IPWDigitalTorqueChannel.InvertTorquePossible
        {
            get { return false; }
        }

        /// <summary>
        /// Speed and torque widths live in separate fields, though both setters report the name
        /// MinimumPulseWidth.
        /// </summary>
        PWMinimumPulseWidth IPWDigitalSpeedChannel.MinimumPulseWidth
        {
            get
            {
                return _speedMinimumPulseWidth;
            }
            set
            {
                _speedMinimumPulseWidth = value;
                NotifyPropertyChanged("MinimumPulseWidth");
            }
        }

        PWMinimumPulseWidth IPWDigitalTorqueChannel.MinimumPulseWidth
        {
            get
            {
                return _torqueMinimumPulseWidth;
            }
            set
            {
                _torqueMinimumPulseWidth = value;
                NotifyPropertyChanged("MinimumPulseWidth");
            }
        }

        double IPWDigitalTorqueChannel.MeasuringTime
        {
            get
            {
                return _measurementTime;
            }
            set
            {
                _measurementTime = value;
                NotifyPropertyChanged("MeasuringTime");
            }
        }

        IReadOnlyList<double> IPWDigitalTorqueChannel.AvailableMeasuringTimes
        {
            get
            {
                return _availableMeasuringTimes;
            }
        }

        double IPWDigitalSpeedChannel.PulsesPerRotation
        {
            get { return double.NaN; }
        }

        double IPWDigitalTorqueChannel.NominalTorque
        {
            get { return double.NaN; }
        }

        /// <summary>
        /// FrequencyPrescaling and Precision are both fixed at one and have no setter.
        /// </summary>
        int IPWDigitalTorqueChannel.FrequencyPrescaling
        {
            get { return 1; }
        }

        int IPWDigitalSpeedChannel.Precision
        {
            get { return 1; }
        }

        /// <summary>
        /// A getter-only auto-property with no initializer or constructor assignment here, so it
        /// always returns null.
        /// </summary>
        public CtrlRecorder Recorder {
            get;
        }

        #endregion IPWDigitalSpeedChannel
    }
}
