/*
 * Implements a demo channel that serves as both a voltage channel and a current channel, with no
 * hardware behind it. The auto-range state and the sensor name are each a single field, read and
 * written through both interfaces, while voltage and current keep separate spans. Setters raise
 * property-change notifications through the base class, and hardware-tied members return fixed
 * values or null.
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
    class DemoPowerWizardChannelVoltageAndCurrent : DemoPowerWizardChannel, IPWVoltageChannel, IPWCurrentChannel
    {
        /// <summary>
        /// One flag sits behind both AutoRangeEnabled properties, so enabling it on the voltage
        /// side also enables it for current.
        /// </summary>
        private bool _autoRangeEnabled;
        /// <summary>
        /// Voltage starts at 10 and current at 2; both setters raise the name Span.
        /// </summary>
        private double _voltSpan = 10;
        private double _currentSpan = 2;
        private string _sensorName = string.Empty;

        public DemoPowerWizardChannelVoltageAndCurrent(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider) : base(owner, provider)
        {
        }

        #region IPWVoltageChannel

        bool IPWVoltageChannel.AutoRangeEnabled
        {
            get { return _autoRangeEnabled; }
            set { _autoRangeEnabled = value; NotifyPropertyChanged("AutoRangeEnabled"); }
        }

        bool IPWCurrentChannel.AutoRangeEnabled
        {
            get { return _autoRangeEnabled; }
            set { _autoRangeEnabled = value; NotifyPropertyChanged("AutoRangeEnabled"); }
        }

        double IPWVoltageChannel.Span
        {
            get { return _voltSpan; }
            set { _voltSpan = value; NotifyPropertyChanged("Span"); }
        }

        /// <summary>
        /// Builds a new list on each read, with sixteen values from 0.01 to 1000 in 1, 2, 5 steps;
        /// the current list is built the same way.
        /// </summary>
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans
        {
            get
            {
                return new List<double>() { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000};
            }
        }

        double IPWCurrentChannel.Span
        {
            get { return _currentSpan; }
            set { _currentSpan = value; NotifyPropertyChanged("Span"); }
        }

        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans
        {
            get
            {
                return new List<double>() { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };
            }
        }

        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        IReadOnlyList<Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        string IPWVoltageChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                // Equal names, including null to null, return early without a notification. The
                // current Sensor setter shares this field and this check.
                if (String.Compare(_sensorName, value) == 0)
                {
                    return;
                }
                _sensorName = value;

                NotifyPropertyChanged("Sensor");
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
                if (String.Compare(_sensorName, value) == 0)
                {
                    return;
                }
                _sensorName = value;

                NotifyPropertyChanged("Sensor");
            }
        }

        /// <summary>
        /// No notification is raised when either invert flag is set.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrent { get; set; }

        bool IPWVoltageChannel.InvertVoltage { get; set; }

        bool IPWCurrentChannel.InvertCurrentPossible
        {
            get { return false; }
        }

        bool IPWVoltageChannel.InvertVoltagePossible
        {
            get { return false; }
        }

        /// <summary>
        /// Fixed at 1000 with no setter, independent of the current span.
        /// </summary>
        double IPWCurrentChannel.AmplifierSpan
        {
            get { return 1000; }
        }

        /// <summary>
        /// Getter-only and never assigned in this class, so it returns null.
        /// </summary>
        public CtrlRecorder Recorder {
            get;
        }

        #endregion IPWVoltageChannel
    }
}
