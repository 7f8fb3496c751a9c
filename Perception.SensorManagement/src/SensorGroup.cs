using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Resources;
using PerceptionCommon;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using Perception.Common;

namespace Perception.SensorManagement
{
    /// <summary>
    /// Sensors are grouped for identification and management purposes.
    /// </summary>
    [ComSourceInterfaces(typeof(_ISensorGroupEvents))]
    public class SensorGroup : ISensorGroup, IDisposable
    {
        #region Delegates

        /// <summary>
        /// Delegate for handling a change of a group.
        /// </summary>
        /// <param name="sensorGroup"></param>
        public delegate void ISensorGroupChangedDelegate(ISensorGroup sensorGroup);
        public delegate void ISensorGroupDelegate(String s1, String s2);

        /// <summary>
        /// Delegate for handling change in Name.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public delegate void ISensorGroupRenamedDelegate(ISensorGroup group, string oldName, string newName);

        /// <summary>
        /// Occurs when collection's description changes, holds old and new description.
        /// </summary>
        public event ISensorGroupDelegate DescriptionChanged;

        /// <summary>
        /// Occurs when group is renamed: holds group and old and new name.
        /// </summary>
        public event ISensorGroupRenamedDelegate GroupRenamed;

        /// <summary>
        /// Occurs when collection's status changes.
        /// </summary>
        public event ISensorGroupChangedDelegate StatusChanged;

        /// <summary>
        /// Occurs whenever the UniqueName changes.
        /// </summary>
        public event ISensorGroupRenamedDelegate UniqueNameChanged;

        #endregion

        #region Member Variables

        /// <summary>
        /// Holds the Name
        /// </summary>
        private string m_strName;

        private string m_strDescription = string.Empty;

        /// <summary>
        /// Holds the Group Index
        /// </summary>
        private int m_intIndex;

        /// <summary>
        ///  Holds an order preference for this group compared to sibling groups.
        /// </summary>
        private long _positionIndex;

        /// <summary>
        ///  Holds a structural link to this group in the group structure.
        /// </summary>
        private String _uniqueName;

        /// <summary>
        /// Retains Sensors belonging to this SensorGroup
        /// </summary>
        private GroupSensors m_Sensors;

        /// <summary>
        /// Holds the parent SensorGroup
        /// </summary>
        private SensorGroup m_group;

        /// <summary>
        /// Collection of groups
        /// </summary>
        private SensorGroupsCollection m_colGroups;

        /// <summary>
        /// Holds this group's status flags.
        /// </summary>
        private GroupStatusMask m_status = 0;

        /// <summary>
        /// Holds the flags of what changed since the sensor database was loaded
        /// </summary>
        private GroupModifiedMask m_modified = 0;

        /// <summary>
        /// Holds the sensor database
        /// </summary>
        private ISensorDatabase m_SensorDatabase;

        /// <summary>
        /// When set, merging groups happens without asking the user.
        /// </summary>
        public static bool SuppressMessageBox;

        #endregion

        private object _lock = new object();

        /// <summary>
        /// Constructor for the group.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <param name="groupIndex"></param>
        /// <param name="positionIndex"></param>
        public SensorGroup(Object parent, String name, int groupIndex, int positionIndex = 0)
        {
            m_group = parent as SensorGroup;
            m_Sensors = new GroupSensors(this);
            m_colGroups = new SensorGroupsCollection(this, false);
            m_intIndex = groupIndex;
            _positionIndex = positionIndex;

            if (parent is SensorGroup)
                m_SensorDatabase = ((SensorGroup)parent).SensorDatabase;
            else if (parent is ISensorDatabase)
                m_SensorDatabase = (ISensorDatabase)parent;
            else
                m_SensorDatabase = SensorManager.Instance.GetWritableDatabase();

            // Parent is already set here, so the initial name is made unique among the new
            // siblings. Because m_strName is still empty, SetName takes the no-old-name branch and
            // raises no rename event.
            String uniqueName = GetUniqueShortNameWithinGroup(Parent, name);
            SetName(uniqueName);

            SensorManager.Instance.DatabaseCollectionChanged += Instance_DatabaseCollectionChanged;
            m_colGroups.GroupAdded += m_colGroups_GroupAdded;
            m_colGroups.GroupRemoved += m_colGroups_GroupRemoved;
            HookGroup(m_group);
        }

        /// <summary>
        /// This group needs to rehook to groups when the sensor colection updates the group collections
        /// </summary>
        /// <param name="database"></param>
        void Instance_DatabaseCollectionChanged(ISensorDatabase database)
        {
            lock (_lock)
            {
                if (m_colGroups != null)
                {
                    // Removing the handler before adding it keeps exactly one subscription per
                    // child, even when this runs many times.
                    foreach (ISensorGroup item in m_colGroups)
                    {
                        SensorGroup group = item as SensorGroup;
                        if (group != null)
                        {
                            group.StatusChanged -= sensorGroup_StatusChanged;
                            group.StatusChanged += sensorGroup_StatusChanged;
                        }   
                    }
                }
            }
            // This is called outside the lock, but CheckGroupStatus takes the same lock itself, so
            // the lock must not be held here.
            CheckGroupStatus();
        }

        /// <summary>
        /// A child group has been added so update this group's status
        /// </summary>
        /// <param name="group"></param>
        void m_colGroups_GroupAdded(ISensorGroup group)
        {
            SensorGroup subGroup = group as SensorGroup;
            if (subGroup != null)
            {
                // Removing first stops a child that is added again from being counted twice in the
                // status events.
                subGroup.StatusChanged -= sensorGroup_StatusChanged;
                subGroup.StatusChanged += sensorGroup_StatusChanged;
            }
            CheckGroupStatusAdd(subGroup);

        }

        /// <summary>
        /// Check that the status is correct
        /// </summary>
        /// <param name="sensorGroup"></param>
        private void sensorGroup_StatusChanged(ISensorGroup sensorGroup)
        {
            CheckGroupStatus();
        }

        /// <summary>
        /// When a child group is removed - update the status of this group
        /// </summary>
        /// <param name="group"></param>
        void m_colGroups_GroupRemoved(ISensorGroup group)
        {
            SensorGroup subGroup = group as SensorGroup;
            subGroup.StatusChanged -= sensorGroup_StatusChanged;
            CheckGroupStatus();
        }

        /// <summary>
        /// This only ORs in the new child's flags and never clears any. The full recount in
        /// CheckGroupStatus is what removes flags that no longer apply.
        /// </summary>
        private void CheckGroupStatusAdd(ISensorGroup sensGroup)
        {
            GroupStatusMask newStatus = Status;
            newStatus = mask(newStatus, sensGroup);
            SetGroupStatus(newStatus);
        }

        /// <summary>
        /// Add to the status flags.
        /// </summary>
        /// <param name="groupMask"></param>
        /// <param name="sensGroup"></param>
        /// <returns></returns>
        private GroupStatusMask mask(GroupStatusMask groupMask, ISensorGroup sensGroup)
        {
            GroupStatusMask subMask = sensGroup.Status;
            // A subgroup with no flags at all counts as Closed. For example, a parent marked
            // Connected that adds an empty subgroup becomes Connected | Closed.
            if (sensGroup.Status == GroupStatusMask.None)
            {
                subMask |= GroupStatusMask.Closed;
            }
            return groupMask | subMask;
        }

        // We've got a few separate transitions - the overall status of the group
        // Update the group's status based on all the contained objects
        private void CheckGroupStatus()
        {
            int numConnected = 0;
            int numDisconnected = 0;
            int numClosed = 0;
            int numReadOnly = 0;
            lock (_lock)
            {
                if (m_colGroups != null)
                {
                    // The collection indexes start at 1, so the loop runs from 1 to Count
                    // inclusive.
                    for (int i = 1; i <= m_colGroups.Count; ++i)
                    {
                        ISensorGroup sensGroup = m_colGroups[i];
                        if ((sensGroup.Status & GroupStatusMask.Connected) == GroupStatusMask.Connected)
                            ++numConnected;
                        if ((sensGroup.Status & GroupStatusMask.Disconnected) == GroupStatusMask.Disconnected)
                            ++numDisconnected;
                        if ((sensGroup.Status & GroupStatusMask.ReadOnly) == GroupStatusMask.ReadOnly)
                            ++numReadOnly;
                        if ((sensGroup.Status & GroupStatusMask.Closed) == GroupStatusMask.Closed
                            || sensGroup.Status == GroupStatusMask.None)
                            ++numClosed;
                        // The loop can stop once every flag is known to be present, because only
                        // whether each count is above zero is used.
                        if (numConnected > 0 && numDisconnected > 0 && numClosed > 0 && numReadOnly > 0) break;
                    }
                }
            }
            GroupSensors sensors = m_Sensors;
            if (sensors != null)
            {
                for (int i = 1; i <= sensors.Count; ++i)
                {
                    ISensor sensor = sensors[i];
                    // A sensor without the Connected bit counts as disconnected. Sensors never add
                    // to numClosed.
                    if ((sensor.Status & SensorStatusMask.Connected) == SensorStatusMask.Connected)
                        ++numConnected;
                    else
                        ++numDisconnected;
                    if ((sensor.Status & SensorStatusMask.ReadOnly) == SensorStatusMask.ReadOnly)
                        ++numReadOnly;
                    // Closed is not checked here because the sensor loop never counts it.
                    if (numConnected > 0 && numDisconnected > 0 && numReadOnly > 0) break;
                }
            }

            GroupStatusMask status = 0;

            // Keep the loading error flag if it was set
            if ((Status & GroupStatusMask.LoadingError) == GroupStatusMask.LoadingError)
                status |= GroupStatusMask.LoadingError;

            if (numConnected > 0)
                status |= GroupStatusMask.Connected;
            if (numDisconnected > 0)
                status |= GroupStatusMask.Disconnected;
            if (numClosed > 0)
                status |= GroupStatusMask.Closed;

            // A group with no connected or disconnected members, such as an empty group, is
            // reported as Closed.
            if ((numConnected == 0) && (numDisconnected == 0))
                status |= GroupStatusMask.Closed;

            if (numReadOnly > 0)
                status |= GroupStatusMask.ReadOnly;

            // This always raises StatusChanged, even when the status is unchanged, so the recount
            // spreads up to every ancestor that is hooked to this group.
            SetGroupStatus(status);

        }

        #region ISensorGroup Members

        /// <summary>
        /// Group's description
        /// </summary>
        public string Description
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                // All the setters do nothing on a read-only group rather than throwing an error.
                if (IsReadOnly())
                    return;

                if (m_strDescription == value) return;
                string oldDesc = m_strDescription;
                m_strDescription = value;

                // Raise the description changed event.
                if (DescriptionChanged != null && !Perception.SensorManagement.SensorManager.Instance.BlockEvents)
                    DescriptionChanged(oldDesc, m_strDescription);
            }
        }

        /// <summary>
        /// Name of this group.
        /// </summary>
        public String Name
        {
            get
            {
                return m_strName;
            }
            set
            {
                if (IsReadOnly())
                    return;

                string name = value;
                // A blank name falls back to the default resource name, and that default is still
                // passed through the uniqueness check below.
                if (string.IsNullOrWhiteSpace(name))
                    name = Perception.SensorManagement.Properties.Resources.IDS_SENSORGROUP_DEFAULT_NAME;
                else
                {
                    // Assigning the current name does nothing. Without this check the group would
                    // find its own name already taken and rename itself with a suffix.
                    if (string.Equals(name, this.Name)) return;
                }

                String uniqueName = GetUniqueShortNameWithinGroup(Parent, name);
                SetName(uniqueName);
            }
        }

        /// <summary>
        /// Get/Sets the valid integer index for group.
        /// </summary>
        public int GroupIndex
        {
            get
            {
                return m_intIndex;
            }
            set
            {
                if (IsReadOnly())
                    return;

                m_intIndex = value;
            }
        }

        /// <summary>
        /// Sets an integer that sets order preference in relation to other groups at the same level.
        /// </summary>
        public long PositionIndex
        {
            get { return _positionIndex; }
            set
            {
                if (IsReadOnly())
                    return;

                if (_positionIndex == value) return;

                _positionIndex = value;
                ReportChange();
            }
        }

        /// <summary>
        /// Decides if this object is writable.
        /// </summary>
        /// <returns></returns>
        private bool IsReadOnly()
        {
            bool readOnly = false;

            // While the database is loading the group is always writable
            if (!SensorManager.Instance.LoadingDB && ((Status & GroupStatusMask.ReadOnly) == GroupStatusMask.ReadOnly))
            {
                readOnly = true;
            }

            return readOnly;
        }

        /// <summary>
        /// Make sure the name is unique (we use Sensor IDName derived from UUID)
        /// </summary>
        internal void MakeUniqueShortName(ISensorGroup sensorGroup)
        {
            // The name is checked against the target parent's children. The full path is then
            // rebuilt under the new parent, also after a rename (SetName builds it under the old one).
            String uniqueName = GetUniqueShortNameWithinGroup(sensorGroup, Name);
            if (!string.Equals(uniqueName, Name))
                SetName(uniqueName);
            CreateUniqueName(sensorGroup);
        }

        /// <summary>
        /// Ensures that the name of this group within a sub-collection is unique.
        /// </summary>
        /// <param name="sensorGroup"></param>
        /// <param name="proposedSensorName"></param>
        private string GetUniqueShortNameWithinGroup(ISensorGroup sensorGroup, String proposedSensorName)
        {
            String newName = proposedSensorName;
            if (String.IsNullOrWhiteSpace(newName))
                newName = Perception.SensorManagement.Properties.Resources.IDS_SENSORGROUP_DEFAULT_NAME;

            // Without a parent group, uniqueness is checked against the database's top-level
            // groups. When neither collection is available the proposed name is returned
            // unchanged.
            SensorGroupsCollection groupCollection = (sensorGroup == null) ? (null) : sensorGroup.Groups as SensorGroupsCollection;
            
            if (groupCollection == null)
                groupCollection = this.SensorDatabase?.Groups as SensorGroupsCollection;

            if (groupCollection != null)
            {
                int idx = 1;
                string nameCopy = newName;

                while (groupCollection.GetItemByName(newName) != null)
                {
                    // Retries from the base name each time, so the candidates are "Name_001",
                    // "Name_002" and so on rather than "Name_001_002"; the loop stops at the first
                    // free name.
                    newName = nameCopy + "_" + string.Format(CultureInfo.InvariantCulture, "{0:000}", idx);
                    ++idx;
                }
            }

            return newName;
        }

        /// <summary>
        /// Changes the name 
        /// </summary>
        /// <param name="name"></param>
        private void SetName(string name)
        {
            if (string.Equals(name, m_strName)) return;

            if (string.IsNullOrWhiteSpace(name)) return;

            string oldName = m_strName;
            m_strName = name;

            // When reading this value from the DB there is no old name, so we will not call this delegate;
            if (string.IsNullOrWhiteSpace(oldName))
            {
                ReportChange();
            }
            else
            {
                if (GroupRenamed != null && !Perception.SensorManagement.SensorManager.Instance.BlockEvents)
                    GroupRenamed(this, oldName, m_strName);

                // The full path name has to follow the short name, and CreateUniqueName raises
                // UniqueNameChanged so the subgroups rebuild their own paths.
                CreateUniqueName(Parent);
                Modified |= (SensorGroup.GroupModifiedMask.Name);
            }
        }

        /// <summary>
        /// Registers this group as changed with the writable database container.
        /// </summary>
        private void ReportChange()
        {
            // Changes are recorded for saving only outside a database load, or during an import.
            // Read-only databases never record them.
            if (SensorManager.Instance.LoadingDB == false || SensorManager.Instance.ImportingDB == true)
            {
                if (this.SensorDatabase != null && !this.SensorDatabase.ReadOnly)
                    this.SensorDatabase.DatabaseContainer.AddGroup(this);
            }
            return;
        }

        /// <summary>
        /// Sensors that are part of this group.
        /// </summary>
        public ISensors Sensors
        {
            get
            {
                return m_Sensors;
            }
        }

        /// <summary>
        /// Subgroups that are a part of this group.
        /// </summary>
        public ISensorGroups Groups
        {
            get
            {
                return m_colGroups;
            }
        }

        /// <summary>
        /// This indicates the connected state of the group (overall).
        /// </summary>
        public GroupStatusMask Status
        {
            get { return m_status; }
        }

        /// <summary>
        /// Simply a property to hold the database to which this sensor is written.
        /// </summary>
        public ISensorDatabase SensorDatabase
        {
            get { return m_SensorDatabase; }
            set
            {
                if (IsReadOnly())
                    return;

                m_SensorDatabase = value;
            }
        }

        /// <summary>
        /// Use this to set the status bit field
        /// </summary>
        /// <param name="newStatus"></param>
        internal void SetGroupStatus(GroupStatusMask newStatus)
        {
            m_status = newStatus;

            // Raise the status changed event.
            if (StatusChanged != null && !Perception.SensorManagement.SensorManager.Instance.BlockEvents)
                StatusChanged(this);
        }

        /// <summary>
        /// Checks if this group changed since the sensor database was loaded
        /// </summary>
        internal SensorGroup.GroupModifiedMask Modified
        {
            get
            {
                return m_modified;
            }
            set
            {
                m_modified = value;
                ReportChange();
            }
        }

        /// <summary>
        /// Cleans up all the sensors in the group
        /// </summary>
        internal void RemoveAllSensors()
        {
            // Walk the list BACKWARDS to safely - we are removing from this collection
            for (int i = m_Sensors.Count; i > 0; --i)
            {
                Sensor sensor = m_Sensors[i] as Sensor;
                if (sensor != null)
                    sensor.Group = null;
            }
        }

        /// <summary>
        /// Cleans up all the groups in the group
        /// </summary>
        internal void RemoveAllGroups()
        {
            // Walk the list BACKWARDS to safely - we are removing from this collection
            for (int i = m_colGroups.Count; i > 0; --i)
            {
                SensorGroup group = m_colGroups[i] as SensorGroup;
                if (group != null)
                    m_colGroups.RemoveGroup(group);
            }
        }

        /// <summary>
        /// The group this group belongs to, is NULL if this is the top group.
        /// </summary>
        public ISensorGroup Parent
        {
            get { return m_group; }
            set
            {
                if (IsReadOnly())
                    return;

                // Setting the current parent again does nothing, which avoids a needless merge
                // prompt or move.
                if (m_group == value) return;

                if (value == this)
                {
                    // Can't add yourself to yourself!
                    return;
                }

                try
                {
                    AddToGroup(value);

                    ReportChange();
                    Modified |= (SensorGroup.GroupModifiedMask.Parent);
                }
                catch (Exception ex)
                {
                    // Errors from the move are shown to the user and not thrown, so the Parent
                    // setter never throws. The change is also not reported when the move fails.
                    string NewLines = string.Format(Perception.SensorManagement.Properties.Resources.IDS_DB_SAVE_ERROR_MESSAGE, System.Environment.NewLine);
                    NotificationManager.NotifyUser(
                        NotificationType.Error, NotifyType.Notification,
                        Perception.SensorManagement.Properties.Resources.IDS_SENSORMANAGEMENT_CAPTION,
                        ex.Message + System.Environment.NewLine + ex.StackTrace,
                        NewLines);
                }
            }
        }

        /// <summary>
        /// Adds this group into a new parent group, merging it into a group of the same name if the user agrees.
        /// </summary>
        /// <param name="group"></param>
        private void AddToGroup(ISensorGroup group)
        {
            // Get the group collection that may already contain a group with the same name as this group
            SensorGroupsCollection newCollection = this.SensorDatabase.Groups as SensorGroupsCollection;
            // A null parent means the top level, so the database's own group collection is the
            // target.
            if (group != null)
                newCollection = group.Groups as SensorGroupsCollection;

            if (newCollection != null)
            {
                DialogResult dr = DialogResult.No;
                // A group with the same name in the target triggers the merge question. If
                // SuppressMessageBox is set, the answer is always yes.
                if (newCollection.GetItemByName(Name) != null)
                {
                    // Move the contents from this existing group into the other group and remove this one.
                    String message = string.Format(Perception.SensorManagement.Properties.Resources.IDS_MERGE_MESSAGE, Name, System.Environment.NewLine);
                    if (!SuppressMessageBox)
                        dr = PerceptionMessageBox.Show(message,
                                Perception.SensorManagement.Properties.Resources.IDS_MERGE_CAPTION,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    else
                        dr = DialogResult.Yes;
                }

                if (dr == DialogResult.Yes)
                {
                    // Move the contents from this existing group into the other group and remove this one.
                    newCollection.MergeGroup(newCollection.GetItemByName(Name), this, false);
                    RemoveFromGroup();
                }
                else
                {
                    // Remove this group from the old collection.
                    newCollection.RemoveGroup(this, m_group, false);
                    // This runs while m_group still points to the old parent, so any new path
                    // built here comes from the new parent passed in.
                    MakeUniqueShortName(group);
                    UnhookGroup(m_group);

                    // Add this group to the new collection / set the link
                    m_group = group as SensorGroup;
                    HookGroup(m_group);
                    newCollection.AddGroup(this);
                }
            }
        }

        /// <summary>
        /// Removes this group from its parent's collection and clears the link to the parent.
        /// </summary>
        private void RemoveFromGroup()
        {
            // Get the group collection that may already contain a group with the same name as this group
            SensorGroupsCollection newCollection = this.SensorDatabase.Groups as SensorGroupsCollection;
            if (m_group != null)
                newCollection = m_group.Groups as SensorGroupsCollection;

            if (newCollection != null)
            {
                newCollection.RemoveGroup(this);
            }

            // The handler is removed before the link is cleared, so a rename of the old parent no
            // longer rewrites this group's path.
            UnhookGroup(m_group);
            m_group = null;
        }

        #endregion

        #region Internal Flags to tell us what changed since last save

        internal enum GroupModifiedMask
        {
#pragma warning disable 1591
            Parent = 0x00000001,
            Name = 0x00000002,
#pragma warning restore 1591
        }
        #endregion

        /// <summary>
        /// Deregister handlers
        /// </summary>
        private void UnhookGroup(SensorGroup sensorGroup)
        {
            if (sensorGroup == null)
                return;

            sensorGroup.UniqueNameChanged -= new SensorGroup.ISensorGroupRenamedDelegate(SensorGroup_UniqueNameChanged);

        }

        /// <summary>
        /// Update the unique name if a group above this (in the parent group) changes its unique name.
        /// </summary>
        /// <param name="group"></param>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        void SensorGroup_UniqueNameChanged(ISensorGroup group, string oldName, string newName)
        {
            CreateUniqueName(group);
        }

        /// <summary>
        /// Register handlers
        /// </summary>
        private void HookGroup(SensorGroup sensorGroup)
        {
            if (sensorGroup == null)
                return;

            sensorGroup.UniqueNameChanged += new SensorGroup.ISensorGroupRenamedDelegate(SensorGroup_UniqueNameChanged);

        }

        /// <summary>
        /// Release event handlers and dispose the sub-groups.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This is no longer static so we can do garbage collection")]
        public void Dispose()
        {
            SensorManager.Instance.DatabaseCollectionChanged -= Instance_DatabaseCollectionChanged;

            UnhookGroup(m_group);

            if (m_colGroups != null)
            {
                m_colGroups.GroupAdded -= m_colGroups_GroupAdded;
                m_colGroups.GroupRemoved -= m_colGroups_GroupRemoved;
                // Subgroups are disposed first. The collection is then set to null under the lock,
                // so a status recount already running sees either the whole collection or none of
                // it.
                foreach (SensorGroup group in m_colGroups)
                    group.Dispose();

                lock (_lock)
                {
                    m_colGroups = null;
                }
            }

            if (m_Sensors != null)
            {
                m_Sensors = null;
            }

            DescriptionChanged = null;
            GroupRenamed = null;
            StatusChanged = null;
            UniqueNameChanged = null;
        }

        /// <summary>
        /// Returns a name that is unique back through the parent hierachy chain.
        /// </summary>
        public string UniqueName
        {
            get
            {
                // The path name is built lazily the first time it is read, if no rename has built
                // it yet.
                if (String.IsNullOrWhiteSpace(_uniqueName))
                {
                    CreateUniqueName(m_group);
                }
                return _uniqueName;
            }
        }

        /// <summary>
        /// Creates the unique name of the form /UUID.GUID/.../Group/.../Sensor
        /// </summary>
        /// <param name="sensorGroup"></param>
        private void CreateUniqueName(ISensorGroup sensorGroup)
        {
            String oldName = _uniqueName;
            String newName = GetUniqueName(sensorGroup, Name);

            // UniqueNameChanged is raised only on a real change. Because of this, a rename spreads
            // down the tree once per level and then stops.
            if (String.Equals(oldName, newName))
                return;
            _uniqueName = newName;
            if (UniqueNameChanged != null)
                UniqueNameChanged(this, oldName, _uniqueName);

        }

        /// <summary>
        /// Creates the unique name of the form /UUID.GUID/.../Group/.../Sensor
        /// </summary>
        /// <param name="sensorGroup"></param>
        /// <param name="name"></param>
        private String GetUniqueName(ISensorGroup sensorGroup, String name)
        {
            string newName = name;
            // A parent's path is used as the prefix when one exists; otherwise the database's
            // SensorIDName is the root. With neither, the short name alone is used.
            if (sensorGroup != null)
                newName = string.Format("{0}{1}{2}", sensorGroup.UniqueName, SensorManager.SENSORNAMEPARTSPLITTER, newName);
            else if (m_SensorDatabase != null)
                newName = string.Format("{0}{1}{2}", m_SensorDatabase.SensorIDName, SensorManager.SENSORNAMEPARTSPLITTER, newName);

            return newName;
        }
    }
}
