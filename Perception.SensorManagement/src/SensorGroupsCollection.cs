/*
 * Keeps an ordered list of sensor groups for one parent object, which is a sensor database or
 * another sensor group. Groups can be created, added, looked up by name, unique name or 1-based
 * index, removed with their children, and detached. The sensors and subgroups of an old group can
 * also be moved onto another group. One lock object guards the list. Lookups and enumeration work
 * on a copy taken under that lock. GroupAdded and GroupRemoved are raised after the lock is
 * released, unless SensorManager.Instance.BlockEvents is set. Disposal disposes every contained
 * group and drops all event handlers.
 */
using Perception.Core.Extensions;
using Perception.SensorManagement.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Exposes GroupAdded and GroupRemoved to COM clients through the named event source interface.
    /// </summary>
    [ComSourceInterfaces(typeof(PerceptionCommon._ISensorGroupsEvents))]
    public class SensorGroupsCollection : PerceptionCommon.ISensorGroups, IEnumerable<PerceptionCommon.ISensorGroup>, System.Collections.IEnumerable, IDisposable
    {
        public event ISensorGroupsDelegate GroupAdded;
        public event ISensorGroupsDelegate GroupRemoved;
        public delegate void ISensorGroupsDelegate(PerceptionCommon.ISensorGroup group);

        /// <summary>
        /// Insertion order here defines the 1-based positions used by the indexer; every access
        /// outside Dispose goes through m_lock.
        /// </summary>
        private List<PerceptionCommon.ISensorGroup> m_lstGroups = new List<PerceptionCommon.ISensorGroup>();
        private object m_lock = new object();
        /// <summary>
        /// Chooses whether string keys in the indexer match UniqueName (true) or Name (false); the
        /// constructor always overwrites the initial true.
        /// </summary>
        private readonly bool _useUniqueNames = true;
        /// <summary>
        /// Decides read-only status in CollectionReadOnly; with a null parent, CreateGroup refuses
        /// to create anything.
        /// </summary>
        private object m_Parent = null;
        private bool disposedValue;

        public SensorGroupsCollection(object parent, bool useUniqueNames)
        {
            m_Parent = parent;
            _useUniqueNames = useUniqueNames;
        }

        public object Parent
        {
            get { return m_Parent; }
        }

        public int Count
        {
            get
            {
                lock (m_lock)
                {
                    return m_lstGroups.Count;
                }
            }
        }

        /// <summary>
        /// Create a new sensor group and add it to the collection
        /// </summary>
        public PerceptionCommon.ISensorGroup CreateGroup(string GroupName, int GroupIndex = -1)
        {
            // Stays null when the collection is read-only, so callers must handle a null result.
            PerceptionCommon.ISensorGroup retGroup = null;

            try
            {
                PerceptionCommon.ISensorGroup groupAdded = null;

                if (CollectionReadOnly()) return null;

                lock (m_lock)
                {
                    // A group whose Name already matches is returned instead of a new one;
                    // groupAdded stays null, so no event fires. The match is by Name even when
                    // _useUniqueNames is true. The nested lock inside SensorGroups is taken by the
                    // same thread, and Monitor locks allow that.
                    retGroup = GetItemByName(GroupName);
                    if (retGroup == null)
                    {
                        SensorGroup group = new SensorGroup(m_Parent, GroupName, GroupIndex, 0);
                        retGroup = group;
                        groupAdded = group;

                        m_lstGroups.Add(retGroup);
                    }
                }

                // Raised after the lock is released, so handlers run without m_lock held.
                if (GroupAdded != null && groupAdded != null && !SensorManager.Instance.BlockEvents)
                    GroupAdded(groupAdded);
            }

            catch (Exception ex)
            {
                // Any exception is shown to the user in a message box rather than rethrown.
                // retGroup is then whatever was assigned before the failure, possibly null.
                string message = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
                Common.NotificationManager.NotifyUser(
                    Common.NotificationType.Error, Common.NotifyType.MessageBox,
                    Resources.IDS_SENSORMANAGEMENT_CAPTION, ex.Message + Environment.NewLine + ex.StackTrace, message);
            }

            return retGroup;
        }

        /// <summary>
        /// Type checks use exact equality, so a subclass of SensorDatabase or SensorGroup falls
        /// through to false. While SensorManager.Instance.LoadingDB is true, neither branch reports
        /// read-only. Example: a parent group with Status 12 gives 12 &amp; 8 = 8, so it is
        /// read-only unless a load is in progress.
        /// </summary>
        private bool CollectionReadOnly()
        {
            bool bResult = false;

            if (m_Parent == null) return true;

            if (m_Parent.GetType() == typeof(SensorDatabase))
            {
                PerceptionCommon.ISensorDatabase sensorDatabase = m_Parent as PerceptionCommon.ISensorDatabase;
                if (sensorDatabase.ReadOnly && !SensorManager.Instance.LoadingDB)
                {
                    bResult = true;
                }
            }
            else if (m_Parent.GetType() == typeof(SensorGroup))
            {
                SensorGroup group = m_Parent as SensorGroup;
                if (!SensorManager.Instance.LoadingDB && (((int)group.Status & 8) == 8))
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Unlike CreateGroup, this skips the read-only and name checks and only rejects an
        /// instance already in the list. The event is raised outside the lock.
        /// </summary>
        internal void AddGroup(PerceptionCommon.ISensorGroup Group)
        {
            lock(m_lock)
            {
                if (m_lstGroups.Contains(Group))
                {
                    return;
                }

                m_lstGroups.Add(Group);
            }

            if (GroupAdded != null && !SensorManager.Instance.BlockEvents)
                GroupAdded(Group);
        }

        /// <summary>
        /// Removes the specified group from the collection
        /// </summary>
        /// <param name="Group"></param>
        public void RemoveGroup(PerceptionCommon.ISensorGroup Group)
        {
            // Child cleanup, the GroupRemoved event and Dispose all run even when the group was
            // not in this list. Children are cleared before the event and the group is disposed
            // after it, so handlers still receive an undisposed group.
            if (Group == null) return;

            try
            {
                lock(m_lock)
                {
                    if (m_lstGroups.Contains(Group))
                        m_lstGroups.Remove(Group);
                }

                SensorGroup group = Group as SensorGroup;
                if (group.Sensors != null)
                    group.RemoveAllSensors();

                if (group.Groups != null)
                    group.RemoveAllGroups();

                if (GroupRemoved != null && !SensorManager.Instance.BlockEvents)
                    GroupRemoved(Group);

                group.Dispose();
            }

            catch (Exception ex)
            {
                string message = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
                Common.NotificationManager.NotifyUser(
                    Common.NotificationType.Error, Common.NotifyType.MessageBox,
                    Resources.IDS_SENSORMANAGEMENT_CAPTION, ex.Message + Environment.NewLine + ex.StackTrace, message);
            }
        }

        /// <summary>
        /// Removes the specified group from the collection
        /// </summary>
        /// <param name="Group"></param>
        internal void RemoveGroup(PerceptionCommon.ISensorGroup Group, bool bRemoveChildren)
        {
            // This overload has no exception handler, so failures reach the caller. With
            // bRemoveChildren false, the group only leaves the list: its sensors and subgroups
            // stay and it is not disposed.
            if (Group == null) return;

            lock(m_lock)
            {
                if (m_lstGroups.Contains(Group))
                    m_lstGroups.Remove(Group);
            }

            SensorGroup requiredGroup = null;
            if(bRemoveChildren)
            {
                requiredGroup = Group as SensorGroup;
                if (requiredGroup.Sensors != null)
                    requiredGroup.RemoveAllSensors();

                if (requiredGroup.Groups != null)
                    requiredGroup.RemoveAllGroups();
            }

            if (GroupRemoved != null && !SensorManager.Instance.BlockEvents)
                GroupRemoved(Group);

            if (bRemoveChildren)
                if (requiredGroup != null)
                    requiredGroup.Dispose();
        }

        /// <summary>
        /// Reassigns every sensor and subgroup of oldGroup to newGroup by setting each item's Group
        /// or Parent. Neither group is added to or removed from this collection's own list.
        /// </summary>
        internal void MergeGroup(PerceptionCommon.ISensorGroup newGroup,SensorGroup oldGroup, bool bRemoveChildren)
        {
            SensorsCollection sensorsCollection = null;
            if (oldGroup != null)
            {
                sensorsCollection = oldGroup.Sensors as SensorsCollection;
            }

            if (sensorsCollection != null)
            {
                // The sensors are copied into a list first, so the reassignment loop does not
                // iterate the collection it may change.
                List<PerceptionCommon.ISensor> lstGroups = new List<PerceptionCommon.ISensor>();

                foreach (PerceptionCommon.ISensor group in sensorsCollection)
                {
                    lstGroups.Add(group);
                }
                foreach (PerceptionCommon.ISensor group in lstGroups)
                {
                    group.Group = newGroup;
                }
            }

            SensorGroupsCollection tempSensorGroupsCollection;
            tempSensorGroupsCollection = null;

            if (oldGroup != null)
            {
                tempSensorGroupsCollection = oldGroup.Groups as SensorGroupsCollection;
            }

            if (tempSensorGroupsCollection != null)
            {
                List<SensorGroup> lstGroups = new List<SensorGroup>();

                // Enumerating a SensorGroupsCollection already yields a snapshot; each item is
                // cast to SensorGroup here.
                foreach (SensorGroup group in tempSensorGroupsCollection)
                {
                    lstGroups.Add(group);
                }
                foreach (SensorGroup group in lstGroups)
                {
                    group.Parent = newGroup;
                }
            }
        }

        /// <summary>
        /// Removes the specified group from the collection
        /// </summary>
        /// <param name="Group"></param>
        internal void RemoveGroup(PerceptionCommon.ISensorGroup Group, SensorGroup groupFrom, bool bRemoveChildren)
        {
            // Defaults to the database's top-level groups, replaced by groupFrom's subgroups when
            // groupFrom is given. Group.SensorDatabase is read in both cases. The removal is
            // delegated to that collection, not to this one.
            SensorGroupsCollection rsCollection = Group.SensorDatabase.Groups as SensorGroupsCollection;

            if (groupFrom != null)
                rsCollection = groupFrom.Groups as SensorGroupsCollection;

            if (rsCollection != null)
            {
                rsCollection.RemoveGroup(Group, bRemoveChildren);
            }
        }

        /// <summary>
        /// Removes the group with the specified name from the collection
        /// </summary>
        /// <param name="strName"></param>
        public void RemoveGroupByName(string strName)
        {
            // Matches by Name, not UniqueName. An unknown or blank name yields null, which
            // RemoveGroup ignores.
            PerceptionCommon.ISensorGroup Group = null;
            lock(m_lock)
            {
                Group = GetItemByName(strName);
            }
            RemoveGroup(Group);
        }

        /// <summary>
        /// Returns the ISensorGroup specified by its name or 1-based index
        /// </summary>
        /// <param name="NameOrIndex"></param>
        public PerceptionCommon.ISensorGroup this[object NameOrIndex]
        {
            get
            {
                // A string key uses unique-name or name lookup, an int or long is a 1-based
                // position (a long is cast to int), and any other key type returns null.
                string name = NameOrIndex as string;
                if (name != null)
                {
                    if (_useUniqueNames)
                        return GetItemByUniqueName(name);
                    else
                        return GetItemByName(name);
                }
                else if (NameOrIndex is int)
                {
                    int index = (int)NameOrIndex;
                    return GetItemByIndex(index);
                }
                else if (NameOrIndex is long)
                {
                    long index = (long)NameOrIndex;
                    return GetItemByIndex((int)index);
                }

                return null;
            }
        }

        internal PerceptionCommon.ISensorGroup GetItemByName(string name)
        {
            // Blank or whitespace names never match any group.
            if (string.IsNullOrWhiteSpace(name)) return null;

            // If several groups share a Name, the first in list order wins.
            return SensorGroups.Where((groups) => groups.Name == name).FirstOrDefault();
        }

        private PerceptionCommon.ISensorGroup GetItemByUniqueName(string uniqueName)
        {
            if (string.IsNullOrWhiteSpace(uniqueName)) return null;

            return SensorGroups.Where((groups) => groups.UniqueName == uniqueName).FirstOrDefault();
        }

        private PerceptionCommon.ISensorGroup GetItemByIndex(int nIndex)
        {
            // Converts the 1-based index to 0-based. Example: index 1 reads element 0, while 0 or
            // any value above Count returns null.
            nIndex--;

            lock (m_lock)
            {
                if (nIndex >= 0 && nIndex < m_lstGroups.Count)
                {
                    return m_lstGroups[nIndex];
                }
            }

            return null;
        }

        private ReadOnlyCollection<PerceptionCommon.ISensorGroup> SensorGroups
        {
            get
            {
                lock (m_lock)
                {
                    // Copies the list under the lock, so LINQ lookups and enumerators run on a
                    // fixed snapshot unaffected by later adds or removals.
                    return new ReadOnlyCollection<PerceptionCommon.ISensorGroup>(new List<PerceptionCommon.ISensorGroup>(m_lstGroups));
                }
            }
        }

        /// <summary>
        /// Enumerates thru the collection
        /// </summary>
        public IEnumerator<PerceptionCommon.ISensorGroup> GetEnumerator()
        {
            return SensorGroups.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return SensorGroups.GetEnumerator();
        }

        /// <summary>
        /// Detaches Group from groupFrom's subgroups without clearing its children or disposing it;
        /// nothing is added anywhere. A null groupFrom does nothing.
        /// </summary>
        internal void MoveGroup(PerceptionCommon.ISensorGroup Group, SensorGroup groupFrom)
        {
            if (groupFrom != null)
            {
                SensorGroupsCollection sensorgrpCollection;
                sensorgrpCollection = groupFrom.Groups as SensorGroupsCollection;

                if (sensorgrpCollection != null)
                {
                    //Remove from the collection
                    sensorgrpCollection.RemoveGroup(Group, false);
                }
            }
        }

        /// <summary>
        /// disposedValue makes this run once. It disposes each non-null group, clears the list and
        /// drops all handlers without taking m_lock or raising GroupRemoved.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (var group in m_lstGroups)
                    {
                        if (group != null)
                            group.Dispose();
                    }

                    m_lstGroups.Clear();

                    GroupAdded = null;
                    GroupRemoved = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so callers must go through IDisposable to dispose the
        /// collection.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
