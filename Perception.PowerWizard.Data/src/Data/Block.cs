/*
 * Models one block of the power diagram and keeps its name unique among the diagram's blocks. A
 * new block takes the next counter name, and a renamed one gets a numeric suffix when its name is
 * taken. Serialization stores name, diagram, hardware manager, connectors, location and images
 * under fixed keys, and deserialization holds the connectors aside until OnDeserialization.
 * BeginDefer and EndDefer bracket a batch over all connectors' measurement points, and BeginDefer
 * first passes a pending rename to the diagram.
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
    /// A component of the power diagram (motor, inverter, battery, ...): a named block at a place
    /// of the diagram whose input and output connectors carry the measurement points.
    /// </summary>
    [Serializable]
    public class Block : PropertyChanged, IPWBlock, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Prefix of default names, and the name a deserialized block gets when the stored data has
        /// none.
        /// </summary>
        const string BLOCK_NAME = "Block";

        /// <summary>
        /// Keys of the stored values, read back under the same strings by the deserializing
        /// constructor; both sides must use them unchanged.
        /// </summary>
        const string serName = "Block.Name";
        const string serDiagram = "Block.Diagram";
        const string serHardwareManager = "Block.HardwareManager";
        const string serInputs = "Block.Inputs";
        const string serOutputs = "Block.Outputs";
        const string serLocation = "Block.Location";
        const string serLargeImage = "Block.LargeImage";
        const string serSmallImage = "Block.SmallImage";

        /// <summary>
        /// The number of the next block's default name ("Block1", "Block2", ...).
        /// </summary>
        internal static int s_NameCounter = 1;

        IPWDiagram _diagram;
        IPWHardwareManager _powerWizardHardwareManager;
        string _name;
        /// <summary>
        /// Name at the last BeginDefer or at creation; a difference from _name means the diagram
        /// has not yet been told of a rename.
        /// </summary>
        string _previousName;
        /// <summary>
        /// Stays (-1, -1) until a location is set or read.
        /// </summary>
        Tuple<int, int> _location = new Tuple<int, int>(-1, -1);
        readonly ObservableCollection<IPWBlockConnector> _inputs;
        readonly ObservableCollection<IPWBlockConnector> _outputs;
        byte[] _largeImage;
        byte[] _smallImage;
        /// <summary>
        /// Set to null once OnDeserialization has moved them, so they hold nothing after loading.
        /// </summary>
        List<IPWBlockConnector> _loadedInputs;
        List<IPWBlockConnector> _loadedOutputs;

        public Block(IPWDiagram diagram, IPWHardwareManager powerWizardHardwareManager)
        {
            _diagram = diagram;
            _powerWizardHardwareManager = powerWizardHardwareManager;
            _inputs = new ObservableCollection<IPWBlockConnector>();
            _outputs = new ObservableCollection<IPWBlockConnector>();
            // _diagram must be set first, since GetUniqueName reads its blocks. The counter
            // advances even when a suffix is added: with Block2 taken by a renamed block, the next
            // new block becomes Block2_2 and the one after it Block3.
            _name = GetUniqueName(string.Format("{0}{1}", BLOCK_NAME, s_NameCounter++));
            // Equal names mean the first BeginDefer passes no rename to the diagram.
            _previousName = _name;
        }

        protected Block(SerializationInfo info, StreamingContext context)
        {
            _name = SerializationHelper.GetValue(info, serName, BLOCK_NAME);
            _previousName = _name;
            _diagram = SerializationHelper.GetValue<IPWDiagram>(info, serDiagram, null);
            _powerWizardHardwareManager = SerializationHelper.GetValue<IPWHardwareManager>(info, serHardwareManager, null);
            // The connectors are complete only once the whole graph is read; they are taken into
            // the collections in OnDeserialization.
            _loadedInputs = SerializationHelper.GetValue(info, serInputs, new List<IPWBlockConnector>());
            _loadedOutputs = SerializationHelper.GetValue(info, serOutputs, new List<IPWBlockConnector>());
            _inputs = new ObservableCollection<IPWBlockConnector>();
            _outputs = new ObservableCollection<IPWBlockConnector>();
            _location = SerializationHelper.GetValue(info, serLocation, _location);
            _largeImage = SerializationHelper.GetValue<byte[]>(info, serLargeImage, null);
            _smallImage = SerializationHelper.GetValue<byte[]>(info, serSmallImage, null);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serName, _name);
            info.AddValue(serDiagram, _diagram, typeof(IPWDiagram));
            info.AddValue(serHardwareManager, _powerWizardHardwareManager, typeof(IPWHardwareManager));
            // Stored as plain lists, which is the type the deserializing constructor reads back.
            info.AddValue(serInputs, _inputs.ToList(), typeof(List<IPWBlockConnector>));
            info.AddValue(serOutputs, _outputs.ToList(), typeof(List<IPWBlockConnector>));
            info.AddValue(serLocation, _location, typeof(Tuple<int, int>));
            info.AddValue(serLargeImage, _largeImage, typeof(byte[]));
            info.AddValue(serSmallImage, _smallImage, typeof(byte[]));
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // The ?? covers a second call, when the loaded lists are already null and nothing more
            // is added.
            foreach (IPWBlockConnector connector in _loadedInputs ?? new List<IPWBlockConnector>())
            {
                _inputs.Add(connector);
            }
            foreach (IPWBlockConnector connector in _loadedOutputs ?? new List<IPWBlockConnector>())
            {
                _outputs.Add(connector);
            }
            _loadedInputs = null;
            _loadedOutputs = null;
        }

        /// <summary>
        /// <paramref name="name"/>, or with a number added when another block of the diagram
        /// has that name already ("Block1" -> "Block1_2").
        /// </summary>
        string GetUniqueName(string name)
        {
            // This block is left out so its own name does not count as taken; without a diagram or
            // its blocks the set is empty and the name comes back unchanged. Example: with Block1
            // and Block1_2 taken, Block1 gives Block1_3.
            var others = new HashSet<string>((_diagram?.Blocks ?? new ObservableCollection<IPWBlock>()).Where(b => b != this).Select(b => b.Name));
            string unique = name;
            for (int i = 2; others.Contains(unique); i++)
            {
                unique = name + "_" + i;
            }
            return unique;
        }

        public IPWDiagram Diagram { get { return _diagram; } }

        public string Name
        {
            get { return _name; }
            set
            {
                // The check is against the requested name, so asking for a name another block has
                // yields a suffixed one, e.g. Motor becomes Motor_2, and PropertyChanged is still
                // raised.
                if (_name != value)
                {
                    _name = GetUniqueName(value);
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        public ObservableCollection<IPWBlockConnector> Inputs { get { return _inputs; } }

        public ObservableCollection<IPWBlockConnector> Outputs { get { return _outputs; } }

        public ReadOnlyCollection<IPWBlockConnector> InAndOutputs
        {
            // A new snapshot on each call, inputs first, so callers may change or clear the
            // collections while iterating it.
            get { return new ReadOnlyCollection<IPWBlockConnector>(_inputs.Concat(_outputs).ToList()); }
        }

        /// <summary>
        /// The data of the block's measurement points come through the diagram's slicer.
        /// </summary>
        public IPWDataSlicer DataSlicer { get { return _diagram?.DataSlicer; } }

        public Tuple<int, int> Location
        {
            get { return _location; }
            set
            {
                // Compares references only: a new tuple with equal values still raises
                // PropertyChanged.
                if (!ReferenceEquals(_location, value))
                {
                    _location = value;
                    NotifyPropertyChanged(nameof(Location));
                }
            }
        }

        public byte[] LargeImage
        {
            get { return _largeImage; }
            // Raises PropertyChanged on every set, even with the same array.
            set { _largeImage = value; NotifyPropertyChanged(nameof(LargeImage)); }
        }

        public byte[] SmallImage
        {
            get { return _smallImage; }
            set { _smallImage = value; NotifyPropertyChanged(nameof(SmallImage)); }
        }

        /// <summary>
        /// Renames the data provider groups once if the block was renamed since the last batch,
        /// then defers the measurement points.
        /// </summary>
        public void BeginDefer()
        {
            // Several renames between batches become one update, from the name at the last batch
            // to the current one.
            if (!string.Equals(_previousName, _name))
            {
                UpdatePowerWizardDataProvidersGroup(_previousName, _name, true);
                _previousName = _name;
            }
            foreach (IPWBlockConnector connector in InAndOutputs)
            {
                // Null connectors and connectors without a measurement point are skipped; EndDefer
                // does the same.
                connector?.MeasurementPoint?.BeginDefer();
            }
        }

        public void EndDefer()
        {
            foreach (IPWBlockConnector connector in InAndOutputs)
            {
                connector?.MeasurementPoint?.EndDefer();
            }
        }

        /// <summary>
        /// Tells the diagram that the data providers of group <paramref name="oldGroupName"/> are
        /// now in group <paramref name="newGroupName"/>, when <paramref name="notifyParent"/>.
        /// </summary>
        internal void UpdatePowerWizardDataProvidersGroup(string oldGroupName, string newGroupName, bool notifyParent)
        {
            // Forwarded only when the diagram is a Diagram; otherwise, or with notifyParent false,
            // nothing happens.
            if (notifyParent)
            {
                (_diagram as Diagram)?.UpdatePowerWizardDataProvidersGroup(this, oldGroupName, newGroupName);
            }
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Connectors that implement IDisposable are disposed before both collections are
                // cleared.
                foreach (IPWBlockConnector connector in InAndOutputs)
                {
                    (connector as IDisposable)?.Dispose();
                }
                _inputs.Clear();
                _outputs.Clear();
            }
            base.DisposeInternal(disposing);
        }
    }
}
