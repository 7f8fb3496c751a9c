/*
 * Serves a search control for one channel. GetObjects lists the transducer names the channel
 * offers for the given channel type, filtered by the query. Setting SelectedObject or
 * SelectedListObject passes the picked name to the static SetSensor. Other classes call SetSensor
 * directly to give several channels the same transducer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Controls.Search;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// What a channel's transducer search control finds: the transducers the channel offers for
    /// its channel type whose name contains the query; the one picked becomes the channel's
    /// transducer.
    /// </summary>
    internal class PowerWizardChannelSearchControlProvider : ISearchControlInfoProvider
    {
        readonly IPWChannel _channel;
        readonly PWChannelType _channelType;

        internal PowerWizardChannelSearchControlProvider(IPWChannel channel, PWChannelType channelType)
        {
            _channel = channel;
            _channelType = channelType;
        }

        public List<ISearchControlResultObject> GetObjects(string query)
        {
            // Item1 of each tuple is used as the transducer name and Item2 as its category.
            IReadOnlyList<Tuple<string, string>> sensors = _channel?.GetAvailableSensors(_channelType, PWSensorRequirementType.All);
            // Tuples with an empty name are dropped. An empty query keeps all the rest; otherwise
            // the name must contain the query ignoring case, so query "ab" keeps "XAB-10". The
            // channel's current transducer is flagged OnTop. A null channel yields no tuples, so
            // the lambda reading _channel.Sensor never runs.
            return (sensors ?? new Tuple<string, string>[0])
                .Where(s => !string.IsNullOrEmpty(s?.Item1) && (string.IsNullOrEmpty(query) || s.Item1.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
                .Select(s => (ISearchControlResultObject)new TransducerResult(s.Item1, s.Item2, s.Item1 == _channel.Sensor))
                .ToList();
        }

        public ISearchControlResultObject SelectedObject
        {
            set
            {
                // Results not produced by GetObjects are ignored.
                if (value is TransducerResult transducer)
                {
                    SetSensor(_channel, transducer.UniqueName);
                }
            }
        }

        public ISearchControlResultObject SelectedListObject
        {
            set { SelectedObject = value; }
        }

        /// <summary>
        /// Gives <paramref name="channel"/> the transducer <paramref name="sensor"/> through the
        /// typed channel interface that lets it be set; false for a channel without one.
        /// </summary>
        internal static bool SetSensor(IPWChannel channel, string sensor)
        {
            // Type patterns do not match null, so a null channel falls to default. For any other
            // channel, the first listed interface it implements wins.
            switch (channel)
            {
                case IPWVoltageChannel voltage:
                    voltage.Sensor = sensor;
                    return true;
                case IPWCurrentChannel current:
                    current.Sensor = sensor;
                    return true;
                case IPWDigitalSpeedChannel digitalSpeed:
                    digitalSpeed.Sensor = sensor;
                    return true;
                case IPWDigitalTorqueChannel digitalTorque:
                    digitalTorque.Sensor = sensor;
                    return true;
                case IPWAnalogSpeedChannel analogSpeed:
                    analogSpeed.Sensor = sensor;
                    return true;
                case IPWAnalogTorqueChannel analogTorque:
                    analogTorque.Sensor = sensor;
                    return true;
                default:
                    // No settable interface, so the channel keeps its transducer.
                    return false;
            }
        }

        /// <summary>
        /// A transducer found: its name (unique) under its category.
        /// </summary>
        class TransducerResult : ISearchControlResultObject
        {
            internal TransducerResult(string name, string category, bool onTop)
            {
                UniqueName = name;
                Category = category ?? string.Empty;
                OnTop = onTop;
            }

            public string Category { get; }

            public string UniqueName { get; }

            public bool OnTop { get; }

            public override string ToString() => UniqueName;
        }
    }
}
