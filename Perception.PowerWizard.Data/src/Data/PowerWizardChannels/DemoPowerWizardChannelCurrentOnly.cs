/*
 * A demo channel that acts only as a current input, adding the IPWCurrentChannel members to the
 * base channel. It keeps its own span, auto-range flag and sensor name, ignores settings calls and
 * reports no sensors.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.PowerWizardChannels
{
    [ExcludeFromCodeCoverage]
    internal class DemoPowerWizardChannelCurrentOnly : DemoPowerWizardChannel, IPWCurrentChannel
    {
        /// <summary>
        /// Passes a null owner and provider; such a channel still takes the next ChA name and
        /// counts as live.
        /// </summary>
        private DemoPowerWizardChannelCurrentOnly()
            : base(null, null)
        { }

        public DemoPowerWizardChannelCurrentOnly(DemoPowerWizardChannelOwner owner, IPWHardwareProvider provider)
            : base(owner, provider)
        {
        }

        #region IPWCurrentChannel Members

        private bool _autoRangeEnabled = false;
        private double _currentSpan = 2.0;

        bool IPWCurrentChannel.AutoRangeEnabled { get { return _autoRangeEnabled; } set { _autoRangeEnabled = value; NotifyPropertyChanged(nameof(IPWCurrentChannel.AutoRangeEnabled)); } }

        double IPWCurrentChannel.Span { get { return _currentSpan; } set { _currentSpan = value; NotifyPropertyChanged(nameof(IPWCurrentChannel.Span)); } }
        /// <summary>
        /// A new list on each read, from 0.01 to 1000 in 1, 2, 5 steps; the default span of 2.0 is
        /// among the entries.
        /// </summary>
        IReadOnlyList<double> IPWCurrentChannel.AvailableSpans { get { return new List<double>() { 0.01, 0.02, 0.05, 0.1, 0.2, 0.5, 1.0, 2.0, 5.0, 10.0, 20.0, 50.0, 100.0, 200.0, 500.0, 1000.0 }; } }

        void IPWCurrentChannel.SetSettings(bool enabled, string name, string units, Color color)
        {
        }

        IReadOnlyList<System.Tuple<string, string>> IPWCurrentChannel.GetAvailableSensors(PWSensorRequirementType sensorRequirement)
        {
            return null;
        }

        private string _sensorName = string.Empty;
        string IPWCurrentChannel.Sensor
        {
            get
            {
                return _sensorName;
            }
            set
            {
                // Same change test as the other demo channels: culture-aware and case-sensitive,
                // with null ranked below the empty string, so only a differing value is stored and
                // announced.
                if (string.Compare(_sensorName, value) == 0)
                    return;
                _sensorName = value;
                NotifyPropertyChanged(nameof(IPWCurrentChannel.Sensor));
            }
        }
        bool IPWCurrentChannel.InvertCurrent { get; set; }
        /// <summary>
        /// Always false, since it has no initializer and no setter.
        /// </summary>
        bool IPWCurrentChannel.InvertCurrentPossible { get; }
        double IPWCurrentChannel.AmplifierSpan { get { return 1000; } }
        #endregion

        public CtrlRecorder Recorder { get; }
    }
}
