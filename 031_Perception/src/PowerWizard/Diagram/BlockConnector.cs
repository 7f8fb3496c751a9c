using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// An input or output of a diagram block ("in", "out"). It owns the measurement point measured
    /// at that place and the wires (links) to the connectors of the neighbouring blocks.
    /// </summary>
    [Serializable]
    public class BlockConnector : PropertyChanged, IPWBlockConnector, ISerializable
    {
        const string serBlock = "BlockConnector.Block";
        const string serName = "BlockConnector.Name";
        const string serMeasurementPoint = "BlockConnector.MeasurementPoint";
        const string serConnections = "BlockConnector.Connections";

        readonly IPWBlock _block;
        string _name;
        readonly MeasurementPoint _measurementPoint;
        readonly ObservableCollection<IPWBlockConnectorLink> _connections;

        public BlockConnector(IPWBlock block, string name)
        {
            _block = block;
            _name = name;
            _connections = new ObservableCollection<IPWBlockConnectorLink>();
            _measurementPoint = new MeasurementPoint(this);
        }

        protected BlockConnector(SerializationInfo info, StreamingContext context)
        {
            _block = SerializationHelper.GetValue<IPWBlock>(info, serBlock, null);
            _name = SerializationHelper.GetValue(info, serName, string.Empty);
            _measurementPoint = SerializationHelper.GetValue<MeasurementPoint>(info, serMeasurementPoint, null) ?? new MeasurementPoint(this);
            _connections = new ObservableCollection<IPWBlockConnectorLink>(SerializationHelper.GetValue(info, serConnections, new List<IPWBlockConnectorLink>()));
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serBlock, _block, typeof(IPWBlock));
            info.AddValue(serName, _name);
            info.AddValue(serMeasurementPoint, _measurementPoint, typeof(MeasurementPoint));
            info.AddValue(serConnections, _connections.ToList(), typeof(List<IPWBlockConnectorLink>));
        }

        public IPWBlock Block => _block;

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

        public IPWMeasurementPoint MeasurementPoint => _measurementPoint;

        public ObservableCollection<IPWBlockConnectorLink> Connections => _connections;

        /// <summary>
        /// A connector is valid when the point measured there is.
        /// </summary>
        public bool Valid => _measurementPoint.Valid;

        /// <summary>
        /// The name the formulas and channels of this place are known by: the measurement point's.
        /// </summary>
        public string Identifier => _measurementPoint.Identifier;
    }
}
