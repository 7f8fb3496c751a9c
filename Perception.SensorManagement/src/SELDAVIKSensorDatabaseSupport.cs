using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using Perception.SensorManagement.DatabaseSupport;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using Perception.Win32;
using PerceptionCommon;

namespace Perception.SensorManagement
{
    /// <summary>
    /// The storage container of one sensor database file: it opens the file, builds the database's groups and
    /// sensors from its rows, and writes the groups and sensors that change back to their rows.
    /// </summary>
    internal class SELDAVIKSensorDatabaseSupport : ISensorStorageContainer, IDisposable
    {
        public delegate void SensorsLoadedDelegate(bool itemsLoaded, string DatabaseLocation);

        /// <summary>Raised when the open ends: whether the database was loaded, and its location.</summary>
        public event SensorsLoadedDelegate DBSensorsLoaded;

        private SELDAVIKSensorDatabase m_Database;
        private ISensorDatabase m_SensorDatabase;
        private readonly object m_lock = new object();
        private bool m_bSaving;

        static SELDAVIKSensorDatabaseSupport()
        {
            // The entity model's provider is registered before the first database is opened.
            System.Data.Entity.DbConfiguration.SetConfiguration(new SELDAVIKSensorDBConfiguration());
        }

        public SensorLocationType SensorLocationType
        {
            get { return SensorLocationType.Local; }
        }

        /// <summary>
        /// Opens the database file. A writable location that does not exist yet is created empty.
        /// </summary>
        public void OpenStorageContainer(string location, bool readOnly)
        {
            bool loaded = false;
            try
            {
                if (!readOnly && !File.Exists(location))
                    CreateDatabase(location);
                if (!readOnly && !SELDAVIKSensorDatabase.IsSQLite(location))
                    SqlCEHelper.UpdateSchema(location);

                m_Database = new SELDAVIKSensorDatabase(location, readOnly);
                List<Groups> groupRows = m_Database.GroupList.Where(g => g.perc_NotActive != true).OrderBy(g => g.PositionIndex ?? 0).ToList();
                List<SenPara> sensorRows = m_Database.SensorList.Where(s => s.perc_NotActive != true).OrderBy(s => s.PositionIndex ?? 0).ToList();
                m_SensorDatabase = SensorManager.Instance.CreateDatabaseCollection(readOnly, location);
                m_SensorDatabase.DatabaseContainer = this;
                LoadGroupsAndSensors(groupRows, sensorRows);
                SensorManager.Instance.StoredDatabaseCollectionComplete(m_SensorDatabase);
                loaded = true;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            DBSensorsLoaded?.Invoke(loaded, location);
        }

        /// <summary>
        /// Creates an empty database with the two tables; SqlCEHelper.UpdateSchema then gives them their columns.
        /// </summary>
        private static void CreateDatabase(string location)
        {
            string folder = Path.GetDirectoryName(location);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            ISqlHelper helper = SELDAVIKSensorDatabase.GetSqlHelper(location);
            new SqlCeEngine(helper.GetProviderConnectionString(location)).CreateDatabase();
            using (DbConnection connection = helper.CreateConnection(location, SqlConnectionAccess.Exclusive))
            {
                connection.Open();
                foreach (string sql in new[] {
                    "CREATE TABLE Groups (GroupIndex INTEGER PRIMARY KEY AUTOINCREMENT)",
                    "CREATE TABLE SenPara (TID NVARCHAR(32) NOT NULL PRIMARY KEY)" })
                {
                    using (DbCommand command = connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the active groups (parents before their children) and then the active sensors of the file.
        /// </summary>
        private void LoadGroupsAndSensors(List<Groups> groupRows, List<SenPara> sensorRows)
        {
            var groups = new Dictionary<long, ISensorGroup>();
            var pending = new List<Groups>(groupRows);
            bool progress = true;
            while (pending.Count > 0 && progress)
            {
                progress = false;
                foreach (Groups row in pending.ToList())
                {
                    long parentIndex = row.ParentIndex ?? 0;
                    ISensorGroups parentGroups;
                    if (parentIndex == 0)
                        parentGroups = m_SensorDatabase.Groups;
                    else if (groups.ContainsKey(parentIndex))
                        parentGroups = groups[parentIndex].Groups;
                    else
                        continue;
                    ISensorGroup group = parentGroups.CreateGroup(row.Name, (int)row.GroupIndex);
                    if (group != null)
                        groups[row.GroupIndex] = group;
                    pending.Remove(row);
                    progress = true;
                }
            }

            foreach (SenPara row in sensorRows)
            {
                ISensorGroup group = null;
                if (row.GroupIndex.HasValue)
                    groups.TryGetValue(row.GroupIndex.Value, out group);
                row.ToISensor(group, m_SensorDatabase);
            }
        }

        /// <summary>
        /// Writes a group to its row; a group without a row (negative index) gets one and takes its index.
        /// </summary>
        public void AddGroup(ISensorGroup group)
        {
            if (m_Database == null || group == null)
                return;
            lock (m_lock)
            {
                Groups row = m_Database.GroupList.FirstOrDefault(g => g.GroupIndex == group.GroupIndex);
                if (row == null)
                {
                    row = new Groups();
                    GroupModifier.CreateNewRowFromGroup(group, ref row);
                    m_Database.AddGroup(row);
                    group.GroupIndex = (int)row.GroupIndex;
                }
                else
                {
                    GroupModifier.UpdateDBRowFromGroup(group, ref row);
                    m_Database.EditGroup(row);
                }
            }
        }

        /// <summary>
        /// Writes a sensor to its row. A sensor without a row gets a new one with all its values, and takes the
        /// row's key as its ID; otherwise only the changed properties are written.
        /// </summary>
        public void SaveSensor(ISensor sensor, Dictionary<object, object> changedProperties)
        {
            if (m_Database == null || sensor == null)
                return;
            lock (m_lock)
            {
                if (m_bSaving)
                    return;
                m_bSaving = true;
                try
                {
                    SenPara row = FindRow(sensor);
                    if (row == null)
                    {
                        row = new SenPara();
                        SensorRowEx.CreateNewRowFromSensor(sensor, ref row);
                        SensorRowEx.UpdateDBRowFromSensor(sensor, ref row);
                        sensor.ID = row.TID;
                        m_Database.AddSensor(row);
                    }
                    else
                    {
                        SensorRowEx.UpdateDBRowFromSensor(sensor, ref row, changedProperties ?? new Dictionary<object, object>());
                        m_Database.EditSensor(row);
                    }
                }
                finally
                {
                    m_bSaving = false;
                }
            }
        }

        /// <summary>
        /// A removed sensor's row stays and is marked not active, so it is no longer loaded.
        /// </summary>
        public void RemoveSensor(ISensor sensor)
        {
            if (m_Database == null || sensor == null)
                return;
            lock (m_lock)
            {
                SenPara row = FindRow(sensor);
                if (row == null)
                    return;
                row.perc_NotActive = true;
                m_Database.EditSensor(row);
            }
        }

        private SenPara FindRow(ISensor sensor)
        {
            if (string.IsNullOrEmpty(sensor.ID))
                return null;
            return m_Database.SensorList.FirstOrDefault(s => s.TID == sensor.ID);
        }

        internal void BeginBulkChanges()
        {
            m_Database?.BeginBulkChanges();
        }

        internal void EndBulkChanges()
        {
            m_Database?.EndBulkChanges();
        }

        /// <summary>
        /// Brings the default databases that exist to the current schema.
        /// </summary>
        internal void CheckDefaultDatabasesIntegrity()
        {
            foreach (string location in new[] { SensorManager.Instance.SELDAVIK_ENG_DB, SensorManager.Instance.SELDAVIK_DEFAULT_USERDB })
            {
                try
                {
                    if (File.Exists(location) && !SELDAVIKSensorDatabase.IsSQLite(location))
                        SqlCEHelper.UpdateSchema(location);
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }
            }
        }

        public void Dispose()
        {
            EndBulkChanges();
            m_Database = null;
            m_SensorDatabase = null;
        }
    }
}
