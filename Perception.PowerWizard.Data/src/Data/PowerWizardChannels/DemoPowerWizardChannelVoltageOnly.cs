/*
 * Implements a demo voltage-only channel with no hardware behind it, keeping auto-range, span and
 * sensor name in fields and raising property-change notifications through the base class when they
 * are set.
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
    class DemoPowerWizardChannelVoltageOnly : DemoPowerWizardChannel, IPWVoltageChannel
    {
        /// <summary>
        /// The AutoRangeEnabled setter notifies on every assignment, even when the flag is
        /// unchanged.
        /// </summary>
        private bool _autoRangeEnabled;
        private double _voltSpan = 10;
        private string _sensorName = string.Empty;

        public DemoPowerWizardChannelVoltageOnly(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider) : base(owner, provider)
        {
        }


        #region IPWVoltageChannel

        bool IPWVoltageChannel.AutoRangeEnabled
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
        /// Each read builds a new list of sixteen spans from 0.01 to 1000; the starting span of 10
        /// is among them.
        /// </summary>
        IReadOnlyList<double> IPWVoltageChannel.AvailableSpans
        {
            get
            {
                return new List<double>() { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000 };
            }
        }

        void IPWVoltageChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        IReadOnlyList<Tuple<string, string>> IPWVoltageChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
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
                // Setting the name already held, including null over null, returns without a
                // notification.
                if (String.Compare(_sensorName, value) == 0)
                {
                    return;
                }
                _sensorName = value;

                NotifyPropertyChanged("Sensor");
            }
        }

        /// <summary>
        /// Setting this raises no notification, and InvertVoltagePossible stays false.
        /// </summary>
        bool IPWVoltageChannel.InvertVoltage { get; set; }

        bool IPWVoltageChannel.InvertVoltagePossible
        {
            get { return false; }
        }

        /// <summary>
        /// Getter-only with no assignment here, so it returns null.
        /// </summary>
        public CtrlRecorder Recorder {
            get;
        }

        #endregion IPWVoltageChannel
    }
}
