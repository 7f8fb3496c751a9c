/*
 * Observable list of readout groups with lookups by header or key. Create works once per key: it
 * returns an existing group unchanged, and otherwise inserts a new group after the last group in
 * the list whose Order is smaller, so the new group lands ahead of groups sharing its Order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class ReadoutGroupCollection : ObservableCollection<IReadoutGroup>, ICloneable
    {
        public ReadoutGroupCollection()
        {
        }

        private ReadoutGroupCollection(ReadoutGroupCollection other)
        {
            if (other == null) return;

            // The items are the groups' Clone() results, not the source instances.
            foreach (IReadoutGroup readoutGroup in other)
                Add(readoutGroup.Clone() as IReadoutGroup);
        }

        /// <summary>
        /// Header matching uses string.Equals, which is ordinal and case-sensitive; a null or empty
        /// header, like a Guid.Empty key, returns null.
        /// </summary>
        public IReadoutGroup this[string header] => string.IsNullOrEmpty(header)
            ? null
            : this.FirstOrDefault(x => x.Header.Equals(header));

        public IReadoutGroup this[Guid key] => key == Guid.Empty
            ? null
            : this.FirstOrDefault(x => x.Key.Equals(key));

        public object Clone()
        {
            return new ReadoutGroupCollection(this);
        }

        public IReadoutGroup Create(Guid key, string header, int order)
        {
            if (key == Guid.Empty) return null;

            IReadoutGroup group = this[key];
            if (group != null) return group;

            group = new ReadoutGroup(key, header, order, true);

            int groupIndex = 0;
            foreach (IReadoutGroup readoutGroup in this)
            {
                if (group.Order > readoutGroup.Order)
                    groupIndex = IndexOf(readoutGroup) + 1;
            }
            Insert(groupIndex, group);
            return group;
        }

        public IReadoutGroup Create(Guid key, string header)
        {
            return Create(key, header, 0);
        }
    }
}
