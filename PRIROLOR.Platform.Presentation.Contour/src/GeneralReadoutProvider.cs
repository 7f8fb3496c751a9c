/*
 * Base for readout providers that hand naming and formatting to subclasses through abstract
 * members and keep their items in one shared readout group. GetGroup finds that group by its fixed
 * id or creates it. When the provider is removed, only the items listed by GetKeys are deleted.
 * The group itself is dropped only once no items remain, so providers that share it do not remove
 * each other's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// An base class that makes it easy to create a readout provider
    /// </summary>
    public abstract class GeneralReadoutProvider : IReadoutProvider<IGraphDataCollection>
    {
        private readonly int order;

        protected abstract string GetName();

        protected abstract IEnumerable<Guid> GetKeys();

        protected abstract void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged);

        /// <summary>
        /// The field is static, so every subclass reads and writes the same group id and all their
        /// items end up in one group.
        /// </summary>
        protected static Guid Group = Guid.Parse("{D6819E28-8CD0-4253-A824-AAFA5740C677}");
        protected GeneralReadoutProvider(int order)
        {
            this.order = order;
        }
        /// <summary>
        /// Delegates to the protected constructor with order 0.
        /// </summary>
        public GeneralReadoutProvider() : this(0)
        { }

        public int Order
        {
            get { return order; }
        }

        string IReadoutProvider<IGraphDataCollection>.Name
        {
            get { return GetName(); }
        }
        void IReadoutProvider<IGraphDataCollection>.FormatReadout(IReadoutData readoutData,
                                                                  IReadoutProviderData<IGraphDataCollection> extra,
                                                                  bool dataChanged)
        {
            OnFormatReadout(readoutData, extra, dataChanged);
        }
        void IReadoutProvider<IGraphDataCollection>.ProviderAdded(IReadoutData readoutData)
        {
        }
        /// <summary>
        /// Removing a provider when no data or no group exists is a no-op. Keys with no matching
        /// item are skipped.
        /// </summary>
        void IReadoutProvider<IGraphDataCollection>.ProviderRemoved(IReadoutData readoutData)
        {
            if (readoutData == null) return;
            IReadoutGroup group = readoutData.Groups[Group];
            if (group == null) return;
            foreach (Guid key in GetKeys())
            {
                IReadoutGroupItem item = group.Items[key];
                if (item != null)
                    group.Items.Remove(item);
            }
            // Another provider may still own items in the shared group, so the group is removed
            // only when it has become empty.
            if (group.Items.Any() == false)
                readoutData.Groups.Remove(group);
        }
        string IReadoutProvider<IGraphDataCollection>.FilterItems
        {
            get { return string.Empty; }
            // Assigned values are discarded. The getter always returns an empty string.
            set {  }
        }
        /// <summary>
        /// Returns null only for null readoutData. Otherwise it creates the shared group on first
        /// use, with the title "General" and the value 10, and later calls get the same group back.
        /// </summary>
        protected IReadoutGroup GetGroup(IReadoutData readoutData)
        {
            if (readoutData == null)
                return null;
            IReadoutGroup result = readoutData.Groups[Group];
            if (result == null)
                result = readoutData.Groups.Create(Group, "General", 10);
            return result;
        }
    }
}
