/*
 * A demo channel that can serve as a speed, torque, voltage or current input at once, by
 * implementing all four channel interfaces explicitly on one object. The auto-range flag and
 * sensor name are single fields shared by all four views, so setting them through one interface
 * changes what the others read, while each view keeps its own span. Settings calls are ignored,
 * sensor lookups return null, and the invert flags are plain auto-properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    /// <summary>
    /// Support for channel enabled both for electrical and mechanical usage
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class DemoPowerWizardChannelAnalogElectricalAndMechanical : DemoPowerWizardChannel,
        IPWAnalogSpeedChannel, IPWAnalogTorqueChannel, IPWVoltageChannel, IPWCurrentChannel
    {
        public DemoPowerWizardChannelAnalogElectricalAndMechanical(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
            : base(owner, provider)
        {
        }

        #region IPWAnalogSpeedChannel Members

        /// <summary>
        /// All four views read and write one field; for example, switching it on through the
        /// voltage view makes the current view report true too. Each setter passes nameof of its
        /// own member, which is the plain string AutoRangeEnabled in every case, so listeners see
        /// one name whichever view was used.
        /// </summary>
        bool IPWAnalogSpeedChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.AutoRangeEnabled)); } }

        bool IPWAnalogTorqueChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.AutoRangeEnabled)); } }

        bool IPWVoltageChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWVoltageChannel.AutoRangeEnabled)); } }

        bool IPWCurrentChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWCurrentChannel.AutoRangeEnabled)); } }

        /// <summary>
        /// Unlike the auto-range flag, each view has its own span field, with defaults of speed 2,
        /// torque 10, voltage 10 and current 2. Setters store any value, listed in AvailableSpans
        /// or not, and nameof yields just Span for all four, so a listener cannot tell which view
        /// changed.
        /// </summary>
        double IPWAnalogSpeedChannel.Span { get { return _speedSpan; } set { _speedSpan = value; NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.Span)); } }
        double IPWAnalogTorqueChannel.Span { get { return _torqueSpan; } set { _torqueSpan = value; NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.Span)); } }
        double IPWVoltageChannel.Span { get { return _voltSpan; } set { _voltSpan = value; NotifyPropertyChanged(nameof(IPWVoltageChannel.Span)); } }
        double IPWCurrentChannel.Span { get { return _currentSpan; } set { _currentSpan = value; NotifyPropertyChanged(nameof(IPWCurrentChannel.Span)); } }

        /// <summary>
        /// Speed and torque return their stored lists; voltage and current build a new
        /// sixteen-entry list on each read, from 0.01 to 1000 in 1, 2, 5 steps.
        /// </summary>
        IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans { get { return _availableSpeedSpans; } }
        IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans { get { return _availableTorqueSpans; } }
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans { get { return new List<double>() { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0 }; } }
        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans { get { return new List<double>() { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0 }; } }

        /// <summary>
        /// Always NaN, so any arithmetic done with it also yields NaN.
        /// </summary>
        double IPWAnalogTorqueChannel.NominalTorque { get { return double.NaN; } }

        /// <summary>
        /// All four SetSettings calls are empty, so their arguments are discarded.
        /// </summary>
        void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }
        void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }
        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        IReadOnlyList<Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }
        IReadOnlyList<Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }
        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }
        IReadOnlyList<Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        /// <summary>
        /// The setter returns early when string.Compare reports equality, a culture-aware,
        /// case-sensitive test: a value differing only in case is stored and announced, and null
        /// over an empty name counts as a change because Compare ranks null below the empty string.
        /// </summary>
        string IPWAnalogSpeedChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (string.Compare(_sensorName, value) == 0)
                    return;
                _sensorName = value;
                NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.Sensor));
            }
        }
        string IPWAnalogTorqueChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (string.Compare(_sensorName, value) == 0)
                    return;
                _sensorName = value;
                NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.Sensor));
            }
        }
        string IPWVoltageChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (string.Compare(_sensorName, value) == 0)
                    return;
                _sensorName = value;
                NotifyPropertyChanged(nameof(IPWVoltageChannel.Sensor));
            }
        }
        string IPWCurrentChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (string.Compare(_sensorName, value) == 0)
                    return;
                _sensorName = value;
                NotifyPropertyChanged(nameof(IPWCurrentChannel.Sensor));
            }
        }

        /// <summary>
        /// The Possible flags have no initializer and no setter, so they always read false; the
        /// Invert flags are stored without notification.
        /// </summary>
        bool IPWAnalogSpeedChannel.InvertSpeed { get; set; }
        bool IPWAnalogSpeedChannel.InvertSpeedPossible { get; }

        bool IPWAnalogTorqueChannel.InvertTorque { get; set; }
        bool IPWAnalogTorqueChannel.InvertTorquePossible { get; }

        bool IPWCurrentChannel.InvertCurrent { get; set; }
        bool IPWVoltageChannel.InvertVoltage { get; set; }
        bool IPWCurrentChannel.InvertCurrentPossible { get; }
        bool IPWVoltageChannel.InvertVoltagePossible { get; }
        /// <summary>
        /// Fixed at 1000, whatever span is set.
        /// </summary>
        double IPWCurrentChannel.AmplifierSpan { get { return 1000; } }

        #endregion

        public CtrlRecorder Recorder { get; }

        /// <summary>
        /// One flag shared by all four AutoRangeEnabled views.
        /// </summary>
        private bool _autoRangeEnabled = false;
        private double _voltSpan = 10;
        private double _currentSpan = 2;
        private double _torqueSpan = 10;
        private double _speedSpan = 2;
        private readonly List<double> _availableTorqueSpans = new List<double>() { 10, 20, 100 };
        private readonly List<double> _availableSpeedSpans = new List<double>() { 10, 20, 100 };
        private string _sensorName = string.Empty;
    }
}
