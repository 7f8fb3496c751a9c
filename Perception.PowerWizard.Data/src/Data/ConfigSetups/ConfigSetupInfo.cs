using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.ConfigSetups
{
    /// <summary>
    /// The channels chosen for one measurement method: one slot per phase and channel type, as
    /// many as the requirements allow. The hardware manager offers these as possible
    /// configurations; the measurement method builds its <see cref="ConfigSetup"/> from one.
    /// </summary>
    [Serializable]
    internal class ConfigSetupInfo : PropertyChanged, IPWConfigSetupInfo, IPWPreConfigureConfigSetupInfo, ISerializable, IDeserializationCallback
    {
        const string serRequirements = "ConfigSetupInfo.Requirements";
        const string serHardwareManager = "ConfigSetupInfo.HardwareManager";
        const string serChannels = "ConfigSetupInfo.Channels.";

        static readonly PWChannelType[] s_channelTypes =
        {
            PWChannelType.Current, PWChannelType.Voltage, PWChannelType.DigitalTorque,
            PWChannelType.DigitalSpeed, PWChannelType.AnalogTorque, PWChannelType.AnalogSpeed
        };

        IPWConfigurationSetupRequirements _requirements;
        IPWHardwareProvider _provider;
        IPWHardwareManager _hardwareManager;
        readonly Dictionary<PWChannelType, IPWChannel[]> _slots = new Dictionary<PWChannelType, IPWChannel[]>();
        readonly Dictionary<PWChannelType, List<IPWChannelID>> _loadedIDs = new Dictionary<PWChannelType, List<IPWChannelID>>();
        Dictionary<string, IPWChannelFormulaInput> _channelConfig;
        Dictionary<PWChannelType, IPWChannelID[]> _loadedIDArrays;
        INotifyCollectionChanged _hardwareChannels;

        /// <param name="request">What the measurement method needs</param>
        /// <param name="provider">The hardware provider the channels come from</param>
        /// <param name="hardwareManager">The manager holding all channels</param>
        /// <param name="empty">true for a configuration the user fills slot by slot</param>
        public ConfigSetupInfo(IPWConfigurationSetupRequirements request, IPWHardwareProvider provider, IPWHardwareManager hardwareManager, bool empty)
        {
            _requirements = request;
            _provider = provider;
            _hardwareManager = hardwareManager;
            CreateSlots();
        }

        protected ConfigSetupInfo(SerializationInfo info, StreamingContext context)
        {
            _requirements = SerializationHelper.GetValue<IPWConfigurationSetupRequirements>(info, serRequirements, null);
            _hardwareManager = SerializationHelper.GetValue<IPWHardwareManager>(info, serHardwareManager, null);
            // The identifiers are complete only once the whole graph is read (OnDeserialization).
            _loadedIDArrays = new Dictionary<PWChannelType, IPWChannelID[]>();
            foreach (PWChannelType type in s_channelTypes)
            {
                _loadedIDArrays[type] = SerializationHelper.GetValue<IPWChannelID[]>(info, serChannels + (int)type, null);
            }
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (_loadedIDArrays == null)
                return;
            foreach (var ids in _loadedIDArrays)
            {
                _loadedIDs[ids.Key] = ids.Value != null ? new List<IPWChannelID>(ids.Value) : new List<IPWChannelID>();
            }
            _loadedIDArrays = null;
            AttachChannels();
            // The hardware's channels come once its providers are loaded, after the setup is read: each
            // identifier takes its channel as the channels come.
            _hardwareChannels = _hardwareManager?.Channels as INotifyCollectionChanged;
            if (_hardwareChannels != null)
                _hardwareChannels.CollectionChanged += OnHardwareChannelsChanged;
        }

        void OnHardwareChannelsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AttachChannels();
            if (_loadedIDs.Values.All(ids => ids.Count == 0))
                StopWaitingForChannels();
        }

        void StopWaitingForChannels()
        {
            if (_hardwareChannels != null)
                _hardwareChannels.CollectionChanged -= OnHardwareChannelsChanged;
            _hardwareChannels = null;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serRequirements, _requirements, typeof(IPWConfigurationSetupRequirements));
            info.AddValue(serHardwareManager, _hardwareManager, typeof(IPWHardwareManager));
            foreach (PWChannelType type in s_channelTypes)
            {
                _loadedIDs.TryGetValue(type, out List<IPWChannelID> ids);
                Serialize(info, GetChannels(type, true).ToList(), ids, serChannels + (int)type);
            }
        }

        /// <summary>
        /// Writes the identifiers of <paramref name="channels"/> under <paramref name="name"/>; a
        /// slot without a channel keeps the identifier loaded for it.
        /// </summary>
        internal static void Serialize(SerializationInfo info, List<IPWChannel> channels, List<IPWChannelID> loadedIDs, string name)
        {
            int count = Math.Max(channels?.Count ?? 0, loadedIDs?.Count ?? 0);
            IPWChannelID[] ids = new IPWChannelID[count];
            for (int i = 0; i < count; i++)
            {
                IPWChannel channel = (channels != null && i < channels.Count) ? channels[i] : null;
                ids[i] = channel != null ? channel.Identification : ((loadedIDs != null && i < loadedIDs.Count) ? loadedIDs[i] : null);
            }
            info.AddValue(name, ids, typeof(IPWChannelID[]));
        }

        internal static List<IPWChannelID> Deserialize(SerializationInfo info, string name)
        {
            IPWChannelID[] ids = SerializationHelper.GetValue<IPWChannelID[]>(info, name, null);
            return ids != null ? new List<IPWChannelID>(ids) : new List<IPWChannelID>();
        }

        void CreateSlots()
        {
            foreach (PWChannelType type in s_channelTypes)
            {
                _slots[type] = new IPWChannel[Math.Max(0, MaximumChannels(type))];
            }
        }

        int MaximumChannels(PWChannelType type)
        {
            if (_requirements == null)
                return 0;
            if (type == PWChannelType.Current)
                return _requirements.GetCapability(PWCapsInt.CurrentMaximumChannels);
            if (type == PWChannelType.Voltage)
                return _requirements.GetCapability(PWCapsInt.VoltageMaximumChannels);
            if (type == PWChannelType.DigitalTorque)
                return _requirements.GetCapability(PWCapsInt.DigitalTorqueMaximumChannels);
            if (type == PWChannelType.DigitalSpeed)
                return _requirements.GetCapability(PWCapsInt.DigitalSpeedMaximumChannels);
            if (type == PWChannelType.AnalogTorque)
                return _requirements.GetCapability(PWCapsInt.AnalogTorqueMaximumChannels);
            if (type == PWChannelType.AnalogSpeed)
                return _requirements.GetCapability(PWCapsInt.AnalogSpeedMaximumChannels);
            return 0;
        }

        static bool IsOfType(IPWChannel channel, PWChannelType type)
        {
            if (type == PWChannelType.Current)
                return channel is IPWCurrentChannel;
            if (type == PWChannelType.Voltage)
                return channel is IPWVoltageChannel;
            if (type == PWChannelType.DigitalTorque)
                return channel is IPWDigitalTorqueChannel;
            if (type == PWChannelType.DigitalSpeed)
                return channel is IPWDigitalSpeedChannel;
            if (type == PWChannelType.AnalogTorque)
                return channel is IPWAnalogTorqueChannel;
            if (type == PWChannelType.AnalogSpeed)
                return channel is IPWAnalogSpeedChannel;
            return false;
        }

        IPWChannel[] Slots(PWChannelType type)
        {
            foreach (PWChannelType known in s_channelTypes)
            {
                if (known == type)
                    return _slots.TryGetValue(known, out IPWChannel[] slots) ? slots : new IPWChannel[0];
            }
            return new IPWChannel[0];
        }

        #region Properties

        public IPWConfigurationSetupRequirements Requirements { get { return _requirements; } }

        public IPWHardwareProvider Provider { get { return _provider ?? Channels.FirstOrDefault()?.Provider; } }

        public IPWHardwareManager HardwareManager { get { return _hardwareManager; } }

        /// <summary>
        /// The assigned channels, currents first, then voltages, torques and speeds.
        /// </summary>
        public IReadOnlyList<IPWChannel> Channels
        {
            get
            {
                List<IPWChannel> channels = new List<IPWChannel>();
                foreach (PWChannelType type in s_channelTypes)
                {
                    channels.AddRange(Slots(type).Where(c => c != null));
                }
                return channels;
            }
        }

        #endregion

        #region Channels

        /// <summary>
        /// The channels of one type. With <paramref name="useHardwareChannels"/> every slot is
        /// returned, an empty one as null; otherwise only the assigned channels.
        /// </summary>
        public IReadOnlyList<IPWChannel> GetChannels(PWChannelType channelType, bool useHardwareChannels = false)
        {
            IPWChannel[] slots = Slots(channelType);
            return useHardwareChannels ? slots.ToList() : slots.Where(c => c != null).ToList();
        }

        public IPWChannel GetFirstChannel(PWChannelType channelType)
        {
            return GetChannels(channelType).FirstOrDefault();
        }

        /// <summary>
        /// The formula inputs of the channels of one type: the input given for the channel's
        /// identifier by the last <see cref="ReAttachChannels"/>, else the channel itself.
        /// </summary>
        public IReadOnlyList<IPWFormulaInput> GetChannelFormulaInputs(PWChannelType channelType)
        {
            List<IPWFormulaInput> inputs = new List<IPWFormulaInput>();
            IPWChannel[] slots = Slots(channelType);
            _loadedIDs.TryGetValue(channelType, out List<IPWChannelID> ids);
            for (int i = 0; i < slots.Length; i++)
            {
                string identifier = slots[i]?.Identification?.Identifier ?? ((ids != null && i < ids.Count) ? ids[i]?.Identifier : null);
                if (identifier != null && _channelConfig != null && _channelConfig.TryGetValue(identifier, out IPWChannelFormulaInput input))
                {
                    inputs.Add(input);
                }
                else
                {
                    inputs.Add(slots[i] as IPWFormulaInput);
                }
            }
            return inputs;
        }

        /// <summary>
        /// Puts <paramref name="channel"/> into the first free slot of a type it serves, if it can
        /// be combined with the channels already chosen.
        /// </summary>
        public bool Combine(IPWChannel channel)
        {
            if (channel == null || channel.InUse || Channels.Contains(channel))
                return false;
            if (!CanCombine(channel))
                return false;
            foreach (PWChannelType type in s_channelTypes)
            {
                if (!IsOfType(channel, type))
                    continue;
                IPWChannel[] slots = Slots(type);
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] == null)
                    {
                        slots[i] = channel;
                        NotifyPropertyChanged(nameof(Channels));
                        return true;
                    }
                }
            }
            return false;
        }

        bool CanCombine(IPWChannel channel)
        {
            IReadOnlyList<IPWChannel> channels = Channels;
            if (channels.Count == 0)
                return true;
            if (_requirements != null && _requirements.GetCapability(PWCapsBool.AllChannelsAreRelated))
                return channels.All(c => c.CanCombineWith(channel));
            return channels.Any(c => c.CanCombineWith(channel));
        }

        /// <summary>
        /// Puts <paramref name="channel"/> into the slot of phase <paramref name="phase"/> (1-based)
        /// of the first type it serves whose slot is free, else of the first type it serves.
        /// </summary>
        public void SetChannel(IPWChannel channel, int phase)
        {
            int index = phase - 1;
            PWChannelType? target = null;
            foreach (PWChannelType type in s_channelTypes)
            {
                IPWChannel[] slots = Slots(type);
                if (!IsOfType(channel, type) || index < 0 || index >= slots.Length)
                    continue;
                if (target == null || (Slots(target.Value)[index] != null && slots[index] == null))
                    target = type;
            }
            if (target != null)
            {
                SetChannel(target.Value, phase, channel);
            }
        }

        /// <summary>
        /// Puts <paramref name="channel"/> (null empties the slot) into the slot of phase
        /// <paramref name="phase"/> (1-based) of <paramref name="channelType"/>. A channel leaving
        /// the setup is free for other setups again.
        /// </summary>
        internal void SetChannel(PWChannelType channelType, int phase, IPWChannel channel)
        {
            IPWChannel[] slots = Slots(channelType);
            int index = phase - 1;
            if (index < 0 || index >= slots.Length || slots[index] == channel)
                return;
            if (channel != null)
                RemoveChannel(channel);
            IPWChannel old = slots[index];
            slots[index] = channel;
            if (old != null && !Channels.Contains(old))
                old.Setup = null;
            NotifyPropertyChanged(nameof(Channels));
        }

        /// <summary>
        /// Assigns the channels with the given identifiers to the slots of one type, in order.
        /// </summary>
        public void SetChannels(PWChannelType channelType, string[] ids)
        {
            IPWChannel[] slots = Slots(channelType);
            for (int i = 0; i < slots.Length; i++)
            {
                IPWChannel channel = null;
                if (ids != null && i < ids.Length && _hardwareManager != null)
                {
                    channel = _hardwareManager.Channels.FirstOrDefault(c => c?.Identification?.Identifier == ids[i] && IsOfType(c, channelType));
                }
                slots[i] = channel;
            }
            NotifyPropertyChanged(nameof(Channels));
        }

        bool RemoveChannel(IPWChannel channel)
        {
            bool removed = false;
            foreach (IPWChannel[] slots in _slots.Values)
            {
                for (int i = 0; i < slots.Length; i++)
                {
                    if (slots[i] == channel)
                    {
                        slots[i] = null;
                        removed = true;
                    }
                }
            }
            return removed;
        }

        /// <summary>
        /// Empties every slot.
        /// </summary>
        public void RemoveChannels()
        {
            foreach (IPWChannel[] slots in _slots.Values)
            {
                Array.Clear(slots, 0, slots.Length);
            }
            foreach (List<IPWChannelID> ids in _loadedIDs.Values)
            {
                ids.Clear();
            }
            NotifyPropertyChanged(nameof(Channels));
        }

        /// <summary>
        /// Every slot holds a channel.
        /// </summary>
        public bool IsValid()
        {
            return _slots.Values.All(slots => slots.All(c => c != null)) && _slots.Values.Any(slots => slots.Length > 0);
        }

        /// <summary>
        /// Takes the formula inputs of <paramref name="channelConfig"/> (keyed by channel
        /// identifier) and resolves the identifiers loaded from a file to live channels.
        /// </summary>
        public void ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            _channelConfig = channelConfig;
            AttachChannels();
        }

        internal void AttachChannels()
        {
            if (_slots.Count == 0)
                CreateSlots();
            bool changed = false;
            foreach (PWChannelType type in s_channelTypes)
            {
                if (!_loadedIDs.TryGetValue(type, out List<IPWChannelID> ids))
                    continue;
                IPWChannel[] slots = Slots(type);
                for (int i = 0; i < slots.Length && i < ids.Count; i++)
                {
                    if (slots[i] == null && ids[i] != null)
                    {
                        slots[i] = _hardwareManager?.GetChannelFromID(ids[i]);
                        changed |= slots[i] != null;
                    }
                }
                if (slots.All(c => c != null))
                    ids.Clear();
            }
            if (changed)
                NotifyPropertyChanged(nameof(Channels));
        }

        /// <summary>
        /// Builds the setup of the measurement method from these channels.
        /// </summary>
        public IPWConfigSetup CreateSetup(IPWMeasurementMethod measurementMethod)
        {
            if (_requirements is MechanicalConfigurationSetupRequirements)
                return new MechanicalConfigSetup(this, Provider, measurementMethod);
            return new ElectricalConfigSetup(this, Provider, measurementMethod);
        }

        #endregion

        public override string ToString()
        {
            return string.Join(", ", s_channelTypes.SelectMany(t => Slots(t)).Select(c => c?.Name ?? string.Empty));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                StopWaitingForChannels();
                _channelConfig = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
