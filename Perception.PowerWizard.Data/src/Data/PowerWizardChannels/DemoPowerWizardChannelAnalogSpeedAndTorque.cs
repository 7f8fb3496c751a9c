/*
 * A demo channel serving as both analog speed and analog torque input through explicit interface
 * members. The auto-range flag and sensor name are shared by both views, while each view has its
 * own span and span list; settings calls are ignored and sensor lookups return null.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    [ExcludeFromCodeCoverage]
    internal class DemoPowerWizardChannelAnalogSpeedAndTorque : DemoPowerWizardChannel, IPWAnalogSpeedChannel, IPWAnalogTorqueChannel
    {
        public DemoPowerWizardChannelAnalogSpeedAndTorque(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
            : base(owner, provider)
        {
        }

        #region IPWAnalogSpeedChannel Members
        private bool _autoRangeEnabled = false;

        /// <summary>
        /// Both views use one flag, and nameof yields AutoRangeEnabled for each, so listeners see
        /// the same property name whichever view changed it.
        /// </summary>
        bool IPWAnalogSpeedChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.AutoRangeEnabled)); } }
        bool IPWAnalogTorqueChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.AutoRangeEnabled)); } }

        /// <summary>
        /// Default spans are torque 10 and speed 2; the setters accept any value without checking
        /// it against the lists below.
        /// </summary>
        private double _torqueSpan = 10.0;
        private double _speedSpan = 2.0;
        /// <summary>
        /// Returned directly by AvailableSpans; readonly fixes only the reference, not the list
        /// contents.
        /// </summary>
        private readonly List<double> _availableTorqueSpans = new List<double>() { 10, 20, 100 };
        private readonly List<double> _availableSpeedSpans = new List<double>() { 10, 20, 100 };

        double IPWAnalogSpeedChannel.Span { get { return _speedSpan; } set { _speedSpan = value; NotifyPropertyChanged(nameof(IPWAnalogSpeedChannel.Span)); } }
        double IPWAnalogTorqueChannel.Span { get { return _torqueSpan; } set { _torqueSpan = value; NotifyPropertyChanged(nameof(IPWAnalogTorqueChannel.Span)); } }

        IReadOnlyList<double> IPWAnalogSpeedChannel.AvailableSpans { get { return _availableSpeedSpans; } }
        IReadOnlyList<double> IPWAnalogTorqueChannel.AvailableSpans { get { return _availableTorqueSpans; } }

        /// <summary>
        /// Always NaN, so any arithmetic done with it also yields NaN.
        /// </summary>
        double IPWAnalogTorqueChannel.NominalTorque { get { return double.NaN; } }

        void IPWAnalogSpeedChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }
        void IPWAnalogTorqueChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        IReadOnlyList<System.Tuple<string, string>> IPWAnalogSpeedChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }
        IReadOnlyList<System.Tuple<string, string>> IPWAnalogTorqueChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        private string _sensorName = string.Empty;

        /// <summary>
        /// The setter skips storing and notifying when string.Compare reports equality, a
        /// case-sensitive, culture-aware test; the torque view writes the same field, so the two
        /// views always report one sensor.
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

        bool IPWAnalogSpeedChannel.InvertSpeed { get; set; }
        /// <summary>
        /// Having no initializer and no setter, both Possible flags always read false.
        /// </summary>
        bool IPWAnalogSpeedChannel.InvertSpeedPossible { get; }
        bool IPWAnalogTorqueChannel.InvertTorque { get; set; }
        bool IPWAnalogTorqueChannel.InvertTorquePossible { get; }
        #endregion
    }
}
