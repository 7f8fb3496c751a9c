/*
 * Shows the sensor manager's open databases as a tree of database nodes, group nodes and sensor
 * nodes, and opens and saves the writable user database through that manager. RefreshTree throws
 * every node away and builds them again; it runs on construction, whenever ShowAllSensors or
 * DatabaseView changes, and whenever the manager reports a change to its database collection. The
 * group and sensor nodes call back into RefreshTree and the Select methods after they edit a
 * database. Selection survives a rebuild by remembering the selected sensor or group object rather
 * than its node. The subscription to the manager is taken in the constructor and dropped in
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.SensorManagement;
using PerceptionCommon;

namespace Perception.Controls.NavigatorTrees
{
    /// <summary>
    /// The open sensor databases as a tree: databases, their groups and the sensors in them. It follows the
    /// sensor manager's databases and opens and saves the user database.
    /// </summary>
    public class SensorsTree : TreeView
    {
        public delegate void SensorVisibilityDelegate(bool showAllSensors);
        public delegate void SensorSortingMethodDelegate(SensorSortingMethod sortingMethod);
        public delegate void SensorDatabaseViewDelegate(SensorDatabaseView databaseView);

        /// <summary>
        /// The visibility and view events fire after the tree has been rebuilt, and only when the
        /// value really changes.
        /// </summary>
        public event SensorVisibilityDelegate SensorVisibilityChanged;
        public event SensorSortingMethodDelegate SensorSortingMethodChanged;
        public event SensorDatabaseViewDelegate SensorDatabaseViewChanged;

        /// <summary>
        /// False hides closed groups and sensors that are not enabled; deleted sensors stay hidden
        /// even when it is true.
        /// </summary>
        private bool m_bShowAllSensors;
        private SensorDatabaseView m_DatabaseView = SensorDatabaseView.HIERARCHICAL;

        public SensorsTree()
        {
            // Keeps the selected node highlighted while the tree does not have focus.
            HideSelection = false;
            // The manager lives longer than this control, so Dispose must remove this handler
            // again.
            SensorManager.Instance.DatabaseCollectionChanged += SensorManager_DatabaseCollectionChanged;
            RefreshTree();
        }

        /// <summary>Whether disabled sensors and groups are shown too.</summary>
        public bool ShowAllSensors
        {
            get { return m_bShowAllSensors; }
            set
            {
                // Setting the same value again does not rebuild the tree and does not raise the
                // event.
                if (m_bShowAllSensors == value)
                    return;
                m_bShowAllSensors = value;
                RefreshTree();
                SensorVisibilityChanged?.Invoke(value);
            }
        }

        public SensorDatabaseView DatabaseView
        {
            get { return m_DatabaseView; }
            set
            {
                // Setting the same view again does not rebuild the tree and does not raise the
                // event.
                if (m_DatabaseView == value)
                    return;
                m_DatabaseView = value;
                RefreshTree();
                SensorDatabaseViewChanged?.Invoke(value);
            }
        }

        /// <summary>Asks for a user database file and opens it in place of the open user database.</summary>
        public void OpenUserDataBase()
        {
            // CheckFileExists is off, so the user can type the name of a file that does not exist
            // yet.
            using (var dialog = new OpenFileDialog { Filter = DatabaseFilter, CheckFileExists = false, FileName = UserDataBasePath })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    OpenUserDataBase(dialog.FileName);
        }

        /// <summary>Closes the writable databases and opens the file writable (created if missing).</summary>
        public bool OpenUserDataBase(string path)
        {
            // Every writable database is closed, not only one. The list is copied first because
            // closing a database may change the collection being enumerated.
            foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections.Where(d => !d.ReadOnly).ToList())
                SensorManager.Instance.Close(database.Path);
            return SensorManager.Instance.Open(path, false);
        }

        /// <summary>Asks where to save the user database and saves it there.</summary>
        public void SaveUserDataBase()
        {
            // With no writable database open there is nothing to save.
            if (UserDataBasePath == null)
                return;
            using (var dialog = new SaveFileDialog { Filter = DatabaseFilter, FileName = UserDataBasePath })
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    SaveUserDataBase(dialog.FileName);
        }

        /// <summary>
        /// The user database stores each change as it is made; saving under another file name closes it, copies
        /// the file there and opens the copy as the user database.
        /// </summary>
        public bool SaveUserDataBase(string path)
        {
            string current = UserDataBasePath;
            if (current == null)
                return false;
            // Compares full paths without regard to case: with C:\Data as the current folder,
            // "db.x" and "C:\DATA\DB.X" match, and the method returns true without copying
            // anything.
            if (string.Equals(Path.GetFullPath(current), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                return true;
            // The database is closed before the copy so the file is no longer held open; the copy
            // overwrites any file already at the target.
            SensorManager.Instance.Close(current);
            File.Copy(current, path, true);
            return SensorManager.Instance.Open(path, false);
        }

        /// <summary>The file of the writable database, or null.</summary>
        private static string UserDataBasePath
        {
            // Null when the manager has no writable database.
            get { return SensorManager.Instance.GetWritableDatabase()?.Path; }
        }

        private static string DatabaseFilter
        {
            get
            {
                // The extension serves as both the description and the pattern, so ".x" gives the
                // filter "*.x|*.x".
                string extension = Path.GetExtension(SensorManager.Instance.SELDAVIK_DEFAULT_USERDB);
                return "*" + extension + "|*" + extension;
            }
        }

        public void SelectSensor(ISensor sensor)
        {
            // Sensors are compared by reference, and the first matching node in depth-first order
            // wins.
            TreeNode node = FindNode(Nodes, n => n is SensorNode && ((SensorNode)n).Sensor == sensor);
            if (node != null)
                SelectedNode = node;
        }

        public void SelectGroup(ISensorGroup group)
        {
            // Database nodes are skipped. In the flat view one node holds several groups, so any
            // of them selects that joined node.
            TreeNode node = FindNode(Nodes, n => n is SensorGroupNode && !(n is DataBaseNode) && ((SensorGroupNode)n).SensorGroup.Contains(group as SensorGroup));
            if (node != null)
                SelectedNode = node;
        }

        /// <summary>Builds the tree again from the open databases, keeping the selection where it can.</summary>
        public void RefreshTree()
        {
            // The object is kept rather than the node, because every node is replaced below. Root
            // and database nodes have empty group lists, so no selection is kept for them.
            object selected = SelectedNode is SensorNode ? (object)((SensorNode)SelectedNode).Sensor
                : SelectedNode is SensorGroupNode && ((SensorGroupNode)SelectedNode).SensorGroup.Count > 0 ? ((SensorGroupNode)SelectedNode).SensorGroup[0] : null;
            // Suppresses redrawing while the whole tree is cleared and rebuilt.
            BeginUpdate();
            Nodes.Clear();
            var root = new RootSensorGroupNode("Sensors");
            Nodes.Add(root);
            // Only the flat view differs; the hierarchical view and UsageView are both built by
            // the else branch.
            if (m_DatabaseView == SensorDatabaseView.FLAT)
            {
                // The top groups of every database go straight under the root, where AddGroups
                // joins groups that share a name across databases.
                AddGroups(root, SensorManager.Instance.DatabaseCollections.SelectMany(d => d.Groups as IEnumerable<ISensorGroup> ?? Enumerable.Empty<ISensorGroup>()));
            }
            else
            {
                foreach (ISensorDatabase database in SensorManager.Instance.DatabaseCollections)
                {
                    var databaseNode = new DataBaseNode(database);
                    root.Nodes.Add(databaseNode);
                    // A database whose Groups is not enumerable as ISensorGroup adds an empty
                    // database node.
                    AddGroups(databaseNode, database.Groups as IEnumerable<ISensorGroup> ?? Enumerable.Empty<ISensorGroup>());
                }
            }
            root.ExpandAll();
            EndUpdate();
            // Reselection runs after EndUpdate; if the remembered item is no longer in the tree,
            // nothing is selected again.
            if (selected is ISensor)
                SelectSensor((ISensor)selected);
            else if (selected is ISensorGroup)
                SelectGroup((ISensorGroup)selected);
        }

        /// <summary>Adds a node per group name (the flat view joins groups of one name), with its sub-groups and sensors.</summary>
        private void AddGroups(TreeNode parent, IEnumerable<ISensorGroup> groups)
        {
            // Hidden groups are filtered out before grouping, so their sub-groups and sensors are
            // left out as well. For example, two top groups named "Rigs" become one node; their
            // sub-groups are joined the same way one level down, and their sensors are merged into
            // one list.
            foreach (IGrouping<string, SensorGroup> byName in groups.OfType<SensorGroup>().Where(IsShown).GroupBy(g => g.Name))
            {
                var node = new SensorGroupNode(byName.Key, byName.ToList());
                parent.Nodes.Add(node);
                AddGroups(node, byName.SelectMany(g => g.Groups as IEnumerable<ISensorGroup> ?? Enumerable.Empty<ISensorGroup>()));
                // The sensors of all joined groups are filtered and then sorted by name.
                foreach (ISensor sensor in byName.SelectMany(g => g.Sensors.Cast<ISensor>()).Where(IsShown).OrderBy(s => s.Name))
                    node.Nodes.Add(new SensorNode(sensor));
            }
        }

        private bool IsShown(SensorGroup group)
        {
            // A group is hidden only when all bits of the Closed mask are set.
            return m_bShowAllSensors || (group.Status & GroupStatusMask.Closed) != GroupStatusMask.Closed;
        }

        private bool IsShown(ISensor sensor)
        {
            // A deleted sensor is never shown.
            if ((sensor.Status & SensorStatusMask.DELETED) == SensorStatusMask.DELETED)
                return false;
            return m_bShowAllSensors || (sensor.Status & SensorStatusMask.ENABLE) == SensorStatusMask.ENABLE;
        }

        /// <summary>
        /// Searches depth-first in pre-order and returns the first node that matches, or null.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, Func<TreeNode, bool> match)
        {
            foreach (TreeNode node in nodes)
            {
                if (match(node))
                    return node;
                TreeNode found = FindNode(node.Nodes, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The manager may raise this event on another thread.
        /// </summary>
        private void SensorManager_DatabaseCollectionChanged(ISensorDatabase database)
        {
            if (IsDisposed)
                return;
            // On another thread the call is posted back to the UI thread without waiting. If the
            // control has no handle yet, the change is dropped.
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new SensorManager.DatabaseCollectionChangedDelegate(SensorManager_DatabaseCollectionChanged), database);
                return;
            }
            RefreshTree();
        }

        /// <summary>
        /// Unhooking from the manager stops it from holding on to this control and from refreshing
        /// it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                SensorManager.Instance.DatabaseCollectionChanged -= SensorManager_DatabaseCollectionChanged;
            base.Dispose(disposing);
        }
    }
}
