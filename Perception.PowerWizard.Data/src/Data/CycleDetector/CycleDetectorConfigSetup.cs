/*
 * Makes a cycle detector bound to a channel type rather than to a fixed channel. Just before the
 * base class builds the formulas, it scans the diagram's sorted measurement points for one whose
 * cycle provider is this very instance. It then takes the first channel of the chosen type from
 * that point's configuration setup as Source. The channel type is serialized as an integer
 * alongside the base data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// A cycle detector on the first current (or voltage) channel of the measurement point that
    /// uses it: the channel is looked up each time the formulas are built.
    /// </summary>
    [Serializable]
    internal class CycleDetectorConfigSetup : CycleDetectorBase, ISerializable
    {
        const string serChannelType = "CycleDetectorConfigSetup.ChannelType";

        readonly PWChannelType _channelType;

        public CycleDetectorConfigSetup(IPWCycleProviderManager parent, IPWCycleProviderInfo info, PWChannelType channelType)
            : base(parent, info)
        {
            _channelType = channelType;
        }

        protected CycleDetectorConfigSetup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Data without the entry reads back as a current-channel detector.
            _channelType = (PWChannelType)SerializationHelper.GetValue<int>(info, serChannelType, (int)PWChannelType.Current);
        }

        /// <summary>
        /// The explicit interface member routes to the override, so the base data is written before
        /// the channel type.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(serChannelType, (int)_channelType);
        }

        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
                                                          out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            // If no point uses this detector, or none has a channel of this type, the Source set
            // before is kept.
            Source = FindSource() ?? Source;
            return base.CreateFormulas(database, referenceChannel, out operations, out cycleCheck, out cycleFreq);
        }

        IPWChannel FindSource()
        {
            IEnumerable<IPWMeasurementPoint> points = Parent?.Parent?.Diagram?.SortedMeasurementPoints ?? Enumerable.Empty<IPWMeasurementPoint>();
            foreach (IPWMeasurementPoint point in points)
            {
                // Compared by reference; a using point without a matching channel does not stop
                // the search, and later points are still tried.
                if (point?.CycleProvider == this)
                {
                    IPWChannel channel = point.MeasurementMethod?.ConfigSetup?.GetChannels(_channelType).FirstOrDefault();
                    if (channel != null)
                    {
                        return channel;
                    }
                }
            }
            return null;
        }
    }
}
