/*
 * Keeps a list of name/value tags in which each name occurs at most once, because Add is the only
 * way in and it overwrites the value of an existing tag rather than appending a second one. Every
 * change and the count go through m_lock. Lookups go through the indexer, by 1-based position or
 * by exact name. Enumeration runs over a copy taken under the lock, so the list can be changed
 * inside a foreach without breaking the loop.
 */
namespace Perception.SensorManagement
{
    using PerceptionCommon;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The name is fixed at construction and the value can be changed, which lets Add update a tag
    /// in place.
    /// </summary>
    public class SensorTag : ISensorTag
    {
        private string m_strName;
        private string m_strValue;

        public SensorTag(string name, string value)
        {
            this.m_strName = name;
            this.m_strValue = value;
        }

        public string Name
        {
            get { return this.m_strName; }
        }

        public string Value
        {
            get { return this.m_strValue; }
            set { this.m_strValue = value; }
        }
    }

    public class SensorTagsCollection : ISensorTags, IEnumerable<ISensorTag>, IEnumerable
    {
        #region Member Variables

        /// <summary>
        /// Holds the tags in insertion order; positions used by the indexer follow this order.
        /// </summary>
        private List<ISensorTag> m_lstTags = new List<ISensorTag>();
        /// <summary>
        /// Add, Count, both removals and the Tags snapshot take this lock.
        /// </summary>
        private object m_lock = new object();

        #endregion Member Variables

        #region Add/Remove

        /// <summary>
        /// A null or whitespace name is ignored. The lookup and the insert run under one lock, so
        /// two concurrent calls with the same name yield one tag. The names "Gain" and "gain"
        /// differ, because the indexer compares with ==.
        /// </summary>
        public void Add(string Name, string Value)
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                return;
            }

            lock (this.m_lock)
            {
                ISensorTag Tag = this[Name];
                if (Tag == null)
                {
                    this.m_lstTags.Add(new SensorTag(Name, Value));
                }
                else
                {
                    Tag.Value = Value;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (this.m_lock)
                {
                    return this.m_lstTags.Count;
                }
            }
        }

        /// <summary>
        /// List.Remove matches through Equals, which SensorTag does not override, so only the same
        /// instance is removed. A different tag object with the same name stays in the list.
        /// </summary>
        public void RemoveTag(ISensorTag Tag)
        {
            if (Tag == null)
            {
                return;
            }

            lock (this.m_lock)
            {
                if (this.m_lstTags.Contains(Tag))
                {
                    this.m_lstTags.Remove(Tag);
                }
            }
        }

        /// <summary>
        /// Finds the tag through the string branch of the indexer while holding the lock, then
        /// removes that instance.
        /// </summary>
        public void RemoveTagByName(string Name)
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                return;
            }

            lock (this.m_lock)
            {
                ISensorTag Tag = this[Name];
                if (Tag != null)
                {
                    this.m_lstTags.Remove(Tag);
                }
            }
        }

        #endregion Add/Remove

        #region Item get/set

        /// <summary>
        /// An int or a long is taken as a 1-based position and a string as an exact name; any other
        /// key, including null, returns null. The getter takes no lock of its own, and Add and
        /// RemoveTagByName call it while already holding m_lock.
        /// </summary>
        public ISensorTag this[object NameOrIndex]
        {
            get
            {
                ISensorTag tag = null;

                if (NameOrIndex is int)
                {
                    int index = (int)NameOrIndex;
                    tag = this.GetTagByIndex(index);
                }
                else if (NameOrIndex is long)
                {
                    long index = (long)NameOrIndex;
                    tag = this.GetTagByIndex((int)index);
                }
                else if (NameOrIndex is string)
                {
                    tag = this.m_lstTags.Where(tags => tags.Name == (string)NameOrIndex).FirstOrDefault();
                }

                return tag;
            }
        }

        private ISensorTag GetTagByIndex(int nIndex)
        {
            // Converts the 1-based position to 0-based. For example, 1 gives element 0, while 0 or
            // Count+1 gives null.
            nIndex--;
            if (nIndex >= 0 && nIndex < this.m_lstTags.Count)
            {
                return this.m_lstTags[nIndex];
            }
            return null;
        }

        /// <summary>
        /// Copies the list while holding the lock, so readers of the copy do not see later adds or
        /// removals.
        /// </summary>
        private ReadOnlyCollection<ISensorTag> Tags
        {
            get
            {
                lock (this.m_lock)
                {
                    return new ReadOnlyCollection<ISensorTag>(new List<ISensorTag>(this.m_lstTags));
                }
            }
        }

        #endregion Item get/set

        #region IEnumerable

        /// <summary>
        /// Each call enumerates a new snapshot, so tags added after enumeration starts are not
        /// visited.
        /// </summary>
        public IEnumerator<ISensorTag> GetEnumerator()
        {
            return this.Tags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Tags.GetEnumerator();
        }

        #endregion IEnumerable
    }
}
