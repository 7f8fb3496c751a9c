/*
 * Holds one connector of a block: its name, a measurement point it owns and an observable list of
 * links to other connectors. Name changes raise a notification only when the value differs, and
 * Valid and Identifier are read straight from the measurement point. With the serialization
 * constructor the links wait in a side list and move into the live collection only in the
 * deserialization callback, after which the side list is dropped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// An input or output of a block: it carries the block's measurement point and the links to
    /// the connectors of other blocks.
    /// </summary>
    [Serializable]
    public class BlockConnector : PropertyChanged, IPWBlockConnector, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Keys of the stored values; a value stored under any other key is not found on reading,
        /// and the default passed to the getter is used instead.
        /// </summary>
        const string serBlock = "BlockConnector.Block";
        const string serName = "BlockConnector.Name";
        const string serMeasurementPoint = "BlockConnector.MeasurementPoint";
        const string serConnections = "BlockConnector.Connections";

        readonly IPWBlock _block;
        string _name;
        readonly MeasurementPoint _measurementPoint;
        /// <summary>
        /// Created once and exposed as is by Connections, so handlers attached to it stay attached;
        /// it is emptied on dispose.
        /// </summary>
        readonly ObservableCollection<IPWBlockConnectorLink> _connections = new ObservableCollection<IPWBlockConnectorLink>();
        List<IPWBlockConnectorLink> _loadedConnections;

        public BlockConnector(IPWBlock block, string name)
        {
            _block = block;
            _name = name;
            _measurementPoint = new MeasurementPoint(this);
        }

        protected BlockConnector(SerializationInfo info, StreamingContext context)
        {
            _block = SerializationHelper.GetValue<IPWBlock>(info, serBlock, null);
            _name = SerializationHelper.GetValue(info, serName, string.Empty);
            // A stream without a measurement point gets a new one owned by this connector, so
            // MeasurementPoint, Valid and Identifier do not meet null.
            _measurementPoint = SerializationHelper.GetValue<MeasurementPoint>(info, serMeasurementPoint, null) ?? new MeasurementPoint(this);
            // The links are taken into the collection once the whole graph is read, as the block does with its connectors.
            _loadedConnections = SerializationHelper.GetValue(info, serConnections, new List<IPWBlockConnectorLink>());
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // The fallback lets a second callback, or one on a connector built by the public
            // constructor, add nothing, since the side list is null then.
            foreach (IPWBlockConnectorLink link in _loadedConnections ?? new List<IPWBlockConnectorLink>())
            {
                _connections.Add(link);
            }
            _loadedConnections = null;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serBlock, _block, typeof(IPWBlock));
            info.AddValue(serName, _name);
            info.AddValue(serMeasurementPoint, _measurementPoint, typeof(MeasurementPoint));
            // Written as a list copy so it reads back as the List type the serialization
            // constructor asks for.
            info.AddValue(serConnections, _connections.ToList(), typeof(List<IPWBlockConnectorLink>));
        }

        public IPWBlock Block { get { return _block; } }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        public IPWMeasurementPoint MeasurementPoint { get { return _measurementPoint; } }

        public ObservableCollection<IPWBlockConnectorLink> Connections { get { return _connections; } }

        public bool Valid { get { return _measurementPoint.Valid; } }

        /// <summary>
        /// The identifier of the connector's measurement point.
        /// </summary>
        public string Identifier { get { return _measurementPoint.Identifier; } }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _measurementPoint.Dispose();
                _connections.Clear();
            }
            base.DisposeInternal(disposing);
        }
    }
}
