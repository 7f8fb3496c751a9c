using Perception.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.SensorManagement
{
    internal class SensorLocationManager
    {
        private Task OpenDatabaseMTATask;

        private readonly object m_SensorLocationsLock = new object();

        private Dictionary<string, PerceptionCommon.ISensorStorageContainer> m_dctSensorLocations = new Dictionary<string, PerceptionCommon.ISensorStorageContainer>(10);

        public delegate void SensorsLoadedDelegate(bool itemsLoaded);

        public event SensorsLoadedDelegate DBSensorsLoaded;

        internal SensorLocationManager() { }

        internal void GetOpenSensorLocations(out Array LocationNames,
                                             out Array LocationTypes)
        {
            // With no open locations both arrays come back null, not empty.
            LocationNames = LocationTypes = null;

            lock (m_SensorLocationsLock)
            {
                if (this.m_dctSensorLocations.Count > 0)
                {
                    // Keys and Values enumerate in matching order, so index i of both arrays describes
                    // the same location.
                    LocationNames = this.m_dctSensorLocations.Keys.ToArray();
                    LocationTypes = this.m_dctSensorLocations.Values.ToArray();
                }
            }
        }

        internal bool Open(String SensorDefinitionLocation, Boolean readOnly)
        {
            lock (m_SensorLocationsLock)
            {
                if (this.m_dctSensorLocations.ContainsKey(SensorDefinitionLocation))
                    return false;

                // This routine opens the database on a separate thread.
                // Statuses are returned to the caller via the DBSensorsLoaded event
                PerceptionCommon.ISensorStorageContainer l_Database = new SELDAVIKSensorDatabaseSupport();
                ((SELDAVIKSensorDatabaseSupport)l_Database).DBSensorsLoaded +=
                new SELDAVIKSensorDatabaseSupport.SensorsLoadedDelegate(SensorLocationManager_DBSensorsLoaded);
                // The entry is added before the background open runs, so a second Open for the same
                // location returns false at once, and the task can find the container by key.
                this.m_dctSensorLocations.Add(SensorDefinitionLocation, l_Database);
            }

            // Opens run one after another: a new task starts only when there is none or the last
            // one ran to completion; otherwise this open is chained behind it. A faulted or
            // cancelled task still takes the ContinueWith branch, and the continuation is
            // stored, so later opens chain behind it.
            if ((OpenDatabaseMTATask == null) || (OpenDatabaseMTATask.Status == TaskStatus.RanToCompletion))
                OpenDatabaseMTATask = Task.Factory.StartNew(() => OpenDatabaseTask(SensorDefinitionLocation, readOnly));
            else
                OpenDatabaseMTATask = OpenDatabaseMTATask.ContinueWith((antecendent) => OpenDatabaseTask(SensorDefinitionLocation, readOnly));

            return true;
        }

        private void OpenDatabaseTask(String SensorDefinitionLocation, Boolean readOnly)
        {
            // The task thread doesn't have the app's current culture so it
            // needs to be provided so the DataSets in the presenter
            // bind properly.
            ProgramProvider.UpdateThreadCulture();

            try
            {
                PerceptionCommon.ISensorStorageContainer l_Database = null;
                DatabaseConverter l_Converter = SELDAVIKSensorDatabase.DefaultConverter;
                // A converted database is re-keyed under the path returned by ConvertDatabase, so
                // callers then see it under the new location and not the one they passed to Open.
                if (l_Converter.NeedsConversion(SensorDefinitionLocation))
                {
                    lock (m_SensorLocationsLock)
                    {
                        l_Database = this.m_dctSensorLocations[SensorDefinitionLocation];
                        this.m_dctSensorLocations.Remove(SensorDefinitionLocation);
                    }
                    SensorDefinitionLocation = l_Converter.ConvertDatabase(SensorDefinitionLocation);
                    lock (m_SensorLocationsLock)
                        this.m_dctSensorLocations.Add(SensorDefinitionLocation, l_Database);
                }
                if (l_Database == null)
                    lock (m_SensorLocationsLock)
                        l_Database = this.m_dctSensorLocations[SensorDefinitionLocation];
                l_Database.OpenStorageContainer(SensorDefinitionLocation, readOnly);
            }
            catch (Exception)
            {
                // A failed open is reported as a load with no sensors and the location is closed.
                SensorLocationManager_DBSensorsLoaded(false, SensorDefinitionLocation);
            }
        }

        /// <summary>
        /// This routine is called by the task thread opening the database and bubbles the
        /// event out to a listener.
        /// </summary>
        /// <param name="itemsLoaded"></param>
        private void SensorLocationManager_DBSensorsLoaded(Boolean itemsLoaded,
                                                          String DatabaseLocation)
        {
            // A database that loads no sensors is closed and removed here, before listeners are
            // told, so it never stays among the open locations.
            if (!itemsLoaded)
                this.Close(DatabaseLocation);
            if (DBSensorsLoaded != null)
                DBSensorsLoaded(itemsLoaded);
        }

        internal bool Close(String SensorDefinitionLocation)
        {
            PerceptionCommon.ISensorStorageContainer l_Storage;
            lock (m_SensorLocationsLock)
            {
                if (!this.m_dctSensorLocations.ContainsKey(SensorDefinitionLocation))
                    return false;

                l_Storage = this.m_dctSensorLocations[SensorDefinitionLocation];
            }
            // Remote service containers are never closed or removed here; Close returns false for
            // them.
            if (l_Storage.SensorLocationType == PerceptionCommon.SensorLocationType.RemoteService)
                return false;

            // Unwire the event before the Dispose that follows
            SELDAVIKSensorDatabaseSupport l_HBMDB = l_Storage as SELDAVIKSensorDatabaseSupport;
            l_HBMDB.DBSensorsLoaded -=
            new SELDAVIKSensorDatabaseSupport.SensorsLoadedDelegate(SensorLocationManager_DBSensorsLoaded);

            l_HBMDB.Dispose();
            lock (m_SensorLocationsLock)
                return this.m_dctSensorLocations.Remove(SensorDefinitionLocation);
        }
    }
}
