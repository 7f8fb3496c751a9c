/*
 * Keeps the cycle providers created in a power setup in an observable collection, and offers the
 * fixed set of provider kinds that create them. Providers enter through CreateCycleProvider or,
 * when read from a stream, through the array the serialization constructor reads and
 * OnDeserialization then moves into the collection. DeleteCycleProvider and disposal take
 * providers out and dispose the ones that are IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Knows the kinds of cycle providers and holds the ones created in a power setup.
    /// </summary>
    [Serializable]
    internal class CycleProviderManager : PropertyChanged, IPWCycleProviderManager, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// These are the keys of the two serialized entries. Renaming either one means streams
        /// written under the old key no longer supply that value.
        /// </summary>
        const string serCycleProviders = "CycleProviderManager.CycleProviders";
        const string serParent = "CycleProviderManager.Parent";

        IPWSetup _parent;
        List<IPWCycleProviderInfo> _availableProviders;
        readonly ObservableCollection<IPWCycleProvider> _existingCycleProviders = new ObservableCollection<IPWCycleProvider>();
        /// <summary>
        /// Holds the providers that were read between the serialization constructor and
        /// OnDeserialization; it is null at all other times.
        /// </summary>
        IPWCycleProvider[] _loadedProviders;

        public CycleProviderManager(IPWSetup parent)
        {
            _parent = parent;
        }

        protected CycleProviderManager(SerializationInfo info, StreamingContext context)
        {
            _parent = SerializationHelper.GetValue<IPWSetup>(info, serParent, null);
            // The providers are complete only once the whole graph is read (OnDeserialization).
            _loadedProviders = SerializationHelper.GetValue<IPWCycleProvider[]>(info, serCycleProviders, null);
        }

        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // A stream without the providers entry leaves the array null, which gives no providers
            // instead of an exception.
            foreach (IPWCycleProvider provider in _loadedProviders ?? new IPWCycleProvider[0])
            {
                _existingCycleProviders.Add(provider);
            }
            _loadedProviders = null;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serParent, _parent, typeof(IPWSetup));
            // The collection is written as an array copy, which matches the type the serialization
            // constructor reads back.
            info.AddValue(serCycleProviders, _existingCycleProviders.ToArray(), typeof(IPWCycleProvider[]));
        }

        public IPWSetup Parent { get { return _parent; } }

        public IReadOnlyList<IPWCycleProviderInfo> AvailableProviders
        {
            get
            {
                // The six provider kinds are created once, on the first read, and each is given
                // this manager. Later reads return the same instances, so GetProviderInfo finds
                // these very info objects.
                if (_availableProviders == null)
                {
                    _availableProviders = new List<IPWCycleProviderInfo>
                    {
                        new CycleDetectorConfigSetupCurrentInfo(this),
                        new CycleDetectorConfigSetupVoltageInfo(this),
                        new CycleIntervalInfo(this),
                        new CycleEventChannelInfo(this),
                        new CycleEventConfigSetupReferencePulseInfo(this),
                        new CycleDetectorLinkedInfo(this),
                    };
                }
                return _availableProviders;
            }
        }

        public ObservableCollection<IPWCycleProvider> ExistingCycleProviders { get { return _existingCycleProviders; } }

        public IPWCycleProvider CreateCycleProvider(IPWCycleProviderInfo info)
        {
            // A null info, or a provider that comes back null, leaves the collection unchanged and
            // returns null.
            IPWCycleProvider provider = info?.CreateProvider();
            if (provider != null)
            {
                _existingCycleProviders.Add(provider);
            }
            return provider;
        }

        public bool DeleteCycleProvider(IPWCycleProvider provider)
        {
            // Null, or a provider that is not in the collection, gives false. Only a provider that
            // is actually removed gets disposed.
            if (provider == null || !_existingCycleProviders.Remove(provider))
            {
                return false;
            }
            (provider as IDisposable)?.Dispose();
            return true;
        }

        /// <summary>
        /// The info of the given kind of provider, for a provider read from a file.
        /// </summary>
        internal IPWCycleProviderInfo GetProviderInfo(Type infoType)
        {
            // Matches the exact runtime type, so a subclass of an info type does not match.
            // Returns null when no kind matches.
            return AvailableProviders.FirstOrDefault(info => info.GetType() == infoType);
        }

        /// <summary>
        /// The name of the kind of provider, numbered so that no two providers share it:
        /// e.g. "Cycle_interval1", "Cycle_interval2".
        /// </summary>
        internal string GetUniqueIdentifier(IPWCycleProviderInfo info)
        {
            // A null info or null name falls back to "CycleProvider". Only spaces are replaced,
            // and all other characters stay.
            string baseName = (info?.Name ?? "CycleProvider").Replace(" ", "_");
            // Only providers of type CycleProvider take part here, so other providers in the
            // collection never block a name.
            HashSet<string> used = new HashSet<string>(_existingCycleProviders.OfType<CycleProvider>().Select(p => p.Identifier));
            int index = 1;
            // Takes the lowest free number, so gaps get filled. For a kind named "Cycle interval"
            // with "Cycle_interval1" and "Cycle_interval3" in use, the loop stops at 2 and gives
            // "Cycle_interval2".
            while (used.Contains(baseName + index))
            {
                index++;
            }
            return baseName + index;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Disposes from a copy of the collection and then empties it with a single Clear.
                foreach (IPWCycleProvider provider in _existingCycleProviders.ToList())
                {
                    (provider as IDisposable)?.Dispose();
                }
                _existingCycleProviders.Clear();
            }
            base.DisposeInternal(disposing);
        }
    }
}
