/*
 * Keeps one shared manager for every open sensor database: it creates sensors by type, copies
 * sensors and their group chains into the first writable database, and checks sensors against a
 * target's channel capabilities. All databases live in m_DatabaseCollections, guarded by
 * m_objCollectionLock; GetWritableDatabase picks the first entry that is not read-only, so list
 * order decides where new sensors and groups land. Open raises a static loading counter before the
 * location manager opens a file, and CreateDatabaseCollection then registers the database.
 * StoredDatabaseCollectionComplete or a failed DBSensorsLoaded lowers that counter. The loading,
 * importing and bulk counters together drive LoadingDB, ImportingDB, BlockEvents and BulkChanges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Runtime.InteropServices;
using Perception.Win32;
using Perception.Common;
using System.Threading.Tasks;
using Perception.SensorManagement.Properties;
using PerceptionCommon;


namespace Perception.SensorManagement
{
    #region SensorManagerScriptFacade
    // Exposed to COM with no generated class interface, and the events declared by
    // _ISensorManagerEvents are raised to COM event sinks.
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(_ISensorManagerEvents))]
    #endregion
    public sealed class SensorManager : ISensorManager
    {
        #region Constructors and initializers
        /// <summary>
        /// Separates the parts of a sensor's unique name; GetSupportedSensorNamesForShortName
        /// matches names that end in this tab plus the short name, so "Group\tPT100" matches the
        /// short name "PT100".
        /// </summary>
        public static readonly char SENSORNAMEPARTSPLITTER = '\t';
        private static SensorManager s_instance = null; //don't initialize instance here, so we don't construct until it is explicitly requested.
        /// <summary>
        /// Serializes the lazy creation in Instance so only one SensorManager is built even when
        /// several threads ask at once.
        /// </summary>
        private static object s_lock = new object();



        /// <summary>
        /// Rebuilt on each read; CreateDatabaseCollection compares paths to this value with plain
        /// string equality, so a path spelled differently (other case, other separators) is not
        /// treated as this database.
        /// </summary>
        public string SELDAVIK_ENG_DB
        {
            get 
            {
                return Folders.CommonApplicationData + "\\SELDAVIKSensorDB_Perception" + SELDAVIKSensorDatabase.DefaultExtension;
            }
        }

        public string SELDAVIK_DEFAULT_USERDB
        {
            get
            {
                return Folders.CommonDocuments + "\\Shared Sensor Databases\\UserSensorDB_Perception" + SELDAVIKSensorDatabase.DefaultExtension;
            }
        }

        /// <summary>
        /// Unlike the two properties above, this field is computed once when the singleton is
        /// constructed.
        /// </summary>
        public string SELDAVIK_DEFAULT_USERDB_DIR = Folders.CommonDocuments + "\\Shared Sensor Databases\\";

        //events used for scripting notifications
        #region EVENTS
        public event DatabaseCollectionChangedDelegate DatabaseCollectionChanged;
        /// <summary>
        /// Close and CreateDatabaseCollection raise DatabaseCollectionChanged with null, while
        /// ImportCANDBC and StoredDatabaseCollectionComplete pass the affected database, so
        /// handlers must accept null.
        /// </summary>
        public delegate void DatabaseCollectionChangedDelegate(ISensorDatabase database);

        /// <summary>
        /// Raised only from m_locationMgr_DBSensorsLoaded when a load reports that no items were
        /// loaded.
        /// </summary>
        public event ErrorOccurredDelegate ErrorOccurred;
        public delegate void ErrorOccurredDelegate();

        public event DatabaseCollectionChangedDelegate DataBaseClosed;
        public event DatabaseCollectionChangedDelegate DataBaseOpened;
        #endregion //EVENTS

        /// <summary>
        /// Does the actual opening and closing of sensor files; its DBSensorsLoaded event is wired
        /// up in the constructor.
        /// </summary>
        SensorLocationManager m_locationMgr = new SensorLocationManager();
        CTedsSupport m_TedsSupport = new CTedsSupport();

        /// <summary>
        /// Order matters: GetWritableDatabase and GetSensorByUniqueName both return the first match
        /// in this list.
        /// </summary>
        private List<ISensorDatabase> m_DatabaseCollections = new List<ISensorDatabase>();

        /// <summary>
        /// Every read or write of m_DatabaseCollections in this class takes this lock, except
        /// GetDatabaseCollectionByPath, which scans the copy returned by DatabaseCollections.
        /// </summary>
        private object m_objCollectionLock = new object();

        /// <summary>
        /// Private so that Instance is the only way to get a manager; the new object registers
        /// itself with RunningObjectManager as the sensor manager running object.
        /// </summary>
        private SensorManager()
        {
            var srcMgr = new DataSrcManager.RunningObjectManager();
            srcMgr.SetRunningObject(DataSrcManager.RunningObjectType.ROT_SENSOR_MANAGER, this);

            // A failed load reported through this handler undoes the loading count that Open
            // added.
            m_locationMgr.DBSensorsLoaded += m_locationMgr_DBSensorsLoaded;
        }

        /// <summary>
        /// The flag is set before the constructor runs, so if construction throws, the flag stays
        /// true and s_instance stays null. Every later call then returns null instead of trying
        /// again.
        /// </summary>
        public static SensorManager Instance
        {
            get
            {
                lock(s_lock)
                {
                    if (s_instanceInitialized == false)
                    {
                        if (s_instance == null)
                        {
                            try
                            {
                                s_instanceInitialized = true;
                                s_instance = new SensorManager();

                                //Note that this method is executed inside a task as we do not want the operations to hold up the main thread while
                                //checking a databse in its default location.
                                Task.Run(() =>
                                {
                                    // Runs on the thread pool after Instance has returned, so it
                                    // overlaps with the caller's first use of the manager.
                                    SELDAVIKSensorDatabaseSupport support = new SELDAVIKSensorDatabaseSupport();
                                    support.CheckDefaultDatabasesIntegrity();
                                });
                            }
                            catch (Exception ex)
                            {
                                // Logs to console and log file, then rethrows with the original
                                // stack so the caller still sees the failure.
                                percLib32.PERC_LOG(ex.Message, percLib32.PercLogCategory.CONSOLE | percLib32.PercLogCategory.LOGFILE);
                                throw;
                            }
                        }
                    }

                    // Returned while still holding s_lock, so a caller never sees a half-assigned
                    // instance.
                    return s_instance;
                }
            }
        }
        // Return the single instance of this class

        private static bool s_instanceInitialized = false;
        #endregion //Constructors and initializers

        #region ISensorManager

        #region NEW_API
        /// <summary>
        /// Create a new sensor of the supplied type.
        /// </summary>
        public ISensor CreateSensor(SensorType type)
        {
            // Same as passing an empty name and addToDatabase = true.
            return CreateSensor(type, string.Empty);
        }

        public ISensor CreateSensorFromVirtualTEDSFile(string VirtualTEDSFile)
        {
            // Builds the sensor from the virtual TEDS file through m_TedsSupport; unlike
            // CreateSensor, no database is attached here.
            return m_TedsSupport.ReadVirtualTEDS(VirtualTEDSFile);
        }

        /// <summary>
        /// Create a new sensor of the supplied type with the supplied name.
        /// </summary>
        public ISensor CreateSensor(SensorType type, string name)
        {
            return CreateSensor(type, name, true);
        }

        /// <summary>
        /// Create a new sensor of the supplied type with the supplied name, optionally marked to be added to the database.
        /// </summary>
        public ISensor CreateSensor(SensorType type, string name, bool addToDatabase)
        {
            // The "as" cast gives null for a type that CreateConcreteSensor does not handle, and
            // the method then returns that null.
            Sensor sensor = CreateConcreteSensor(type, name) as Sensor;
            if(sensor != null)
            {
                sensor.AddToDataBase = addToDatabase;
                // Attaches the first writable database only when the sensor has none yet; with no
                // writable database open the sensor stays unattached.
                ISensorDatabase sdb = GetWritableDatabase();
                if ((sdb != null)&&(sensor.SensorDatabase == null))
                {
                    sensor.SensorDatabase = sdb;
                }
            }

            return sensor;
        }

        /// <summary>
        /// Internal Create method that creates a concretely typed sensor
        /// </summary>
        static private ISensor CreateConcreteSensor(SensorType type, string Name)
        {
            ISensor sensor = null;
            // Any SensorType not listed falls through with sensor still null.
            switch (type)
            {
                case SensorType.USER_DEFINED:
                    sensor = new UserDefinedSensor();
                    break;
                case SensorType.VOLTAGE:
                    sensor = new VoltageSensor();
                    break;
                case SensorType.BRIDGE:
                    sensor = new BridgeSensor();
                    break;
                case SensorType.IEPE:
                    sensor = new IEPESensor();
                    break;
                case SensorType.THERMOCOUPLE:
                    sensor = new Thermo_TC_Sensor();
                    break;
                case SensorType.VOLTAGE_EXCITATION:
                    sensor = new VoltageExcitationSensor();
                    break;
                case SensorType.CHARGE:
                    sensor = new ChargeSensor();
                    break;
                case SensorType.INDUCTIVE_BRIDGE:
                    sensor = new InductiveBridgeSensor();
                    break;
                case SensorType.STRAIN_GAGE:
                    sensor = new StrainGageSensor();
                    break;
                case SensorType.CURRENT:
                    sensor = new CurrentSensor();
                    break;
                case SensorType.CAN:
                    sensor = new CANSensor();
                    break;
                case SensorType.COUNTER:
                    sensor = new CounterSensor();
                    break;
                case SensorType.INDUCTIVE_COUNTER:
                    sensor = new InductiveCounterSensor();
                    break;
                case SensorType.FREQUENCY:
                    sensor = new FrequencySensor();
                    break;
                case SensorType.INDUCTIVE_FREQUENCY:
                    sensor = new InductiveFrequencySensor();
                    break;
                case SensorType.LVDT:
                    sensor = new LVDTSensor();
                    break;
                case SensorType.RESISTIVE:
                    sensor = new ResistiveSensor();
                    break;
                case SensorType.POTENTIOMETER:
                    sensor = new PotentiometerSensor();
                    break;
                case SensorType.PWM:
                    sensor = new PWMSensor();
                    break;
                case SensorType.RESISTANCE:
                    sensor = new ResistanceSensor();
                    break;
                case SensorType.RPM:
                    sensor = new RPMSensor();
                    break;
                case SensorType.SSI:
                    sensor = new SSISensor();
                    break;
                case SensorType.THERMORESISTOR:
                    sensor = new Thermo_PT_Sensor();
                    break;
                case SensorType.CURRENTLOOP:
                    sensor = new CurrentLoopSensor();
                    break;
            }
            if (sensor != null)
            {
                // The name is set even when it is empty, as it is from the one-argument
                // CreateSensor.
                sensor.Name = Name;
            }
            return sensor;
        }

        /// <summary>
        /// Add a sensor to the sesnor database with which the sensor is currently associated. This method cannot be used to import from another db into the manager's db.
        /// </summary>
        public void AddSensor(ISensor Sensor)
        {
            ((SensorsCollection)Sensor.SensorDatabase.Sensors).AddSensor(Sensor);
        }

        /// <summary>
        /// Like AddSensor, this works on the collection of the database the sensor already points
        /// at. A sensor with a null SensorDatabase throws NullReferenceException, and a Sensors
        /// collection that is not a SensorsCollection throws InvalidCastException.
        /// </summary>
        public void RemoveSensor(ISensor Sensor)
        {
            ((SensorsCollection)Sensor.SensorDatabase.Sensors).RemoveSensor(Sensor);
        }



        /// <summary>
        /// Create a group that has the same settings as the one passed in, and add it to the supplied database.
        /// </summary>
        public ISensorGroup CreateGroup(ISensorGroup readOnlyGroup)
        {
            // Copies the group's parent chain into the writable database; if readOnlyGroup is null
            // the dictionary is empty and First() throws InvalidOperationException.
            Dictionary<string, ISensorGroup> foundGroups = Duplicate(readOnlyGroup);
            // First() is taken as the copy of readOnlyGroup itself, because GroupsToDuplicate adds
            // the group before its ancestors.
            SensorGroup group = foundGroups.Values.First() as SensorGroup;
            // The result is a new child group with an empty name inside that copy, not the copy
            // itself.
            return group.Groups.CreateGroup(string.Empty);
        }

        /// <summary>
        /// Method that returns the foundGroups dictionary that contains the direct parent of the sensor group in case of
        /// duplicating a sensor. This is needed because the I can not use the created sensor group to assign to a sensor, because it is not part of the same database,
        /// and therefor the GroupExists() method of the sensor, will return false.
        /// </summary>
        public Dictionary<string, ISensorGroup> Duplicate(ISensorGroup readOnlyGroup)
        {
            Dictionary<string, ISensorGroup> foundGroups = new Dictionary<string, ISensorGroup>();
            // Fills foundGroups with readOnlyGroup and each ancestor, keyed by Name. The value is
            // the group with the same unique name in the writable database, or null where none
            // exists.
            GroupsToDuplicate(ref foundGroups, readOnlyGroup);
            if (foundGroups != null)
            {
                // Creates the missing levels in the writable database; this call and
                // GroupsToDuplicate need a writable database to be open.
                AddGroups(ref foundGroups, GetWritableDatabase().Groups as SensorGroupsCollection);
            }
            return foundGroups;
        }

        /// <summary>
        /// Duplicate the sensor by adding a sensor group to the new sensor.
        /// </summary>
        public void Duplicate(ISensor newSensor, ISensorGroup group)
        {
            Dictionary<string, ISensorGroup> foundGroups = new Dictionary<string, ISensorGroup>();
            // Set first because AddGroups creates the groups in newSensor.SensorDatabase, which
            // must be the same database that GroupsToDuplicate searches.
            newSensor.SensorDatabase = GetWritableDatabase();
            GroupsToDuplicate(ref foundGroups, group);
            if (foundGroups.Count > 0)
            {
                AddGroups(ref foundGroups, newSensor.SensorDatabase.Groups as SensorGroupsCollection);
                // Only when the group chain was non-empty does the sensor get a group, namely the
                // copy of the one passed in.
                newSensor.Group = foundGroups.Values.First();
            }
        }


        /// <summary>
        /// Duplicate a sensor by completely cloning all the settings.
        /// </summary>
        public ISensor Duplicate(ISensor sensor)
        {
            // The clone is detached from the source; it is pointed at the writable database before
            // AddSensor, because AddSensor adds to the sensor's own database.
            ISensor newSensor = sensor.Clone();
            Dictionary<string, ISensorGroup> foundGroups = new Dictionary<string, ISensorGroup>();

            newSensor.SensorDatabase = GetWritableDatabase();
            
            AddSensor(newSensor);
            
            // When the source sensor has no group, the dictionary stays empty and no group is
            // assigned to the clone.
            GroupsToDuplicate(ref foundGroups, sensor.Group);
            if (foundGroups.Count > 0)
            {
                AddGroups(ref foundGroups, newSensor.SensorDatabase.Groups as SensorGroupsCollection);
                // Gives the clone the copy of the source sensor's direct group, which is the first
                // entry GroupsToDuplicate added.
                newSensor.Group = foundGroups.Values.First();
            }

            return newSensor;
        }

        /// <summary>
        /// Walks foundGroups from the last key added (the topmost ancestor) down to the first (the
        /// original group), reusing groups found in the target database and creating the rest. For
        /// the chain Root &gt; A &gt; B, with Root found and A, B missing, index runs 3, 2, 1. Root
        /// is reused, A is created in Root.Groups with Parent = Root, and then B is created under
        /// A.
        /// </summary>
        private void AddGroups(ref Dictionary<string, ISensorGroup> foundGroups, SensorGroupsCollection groupsCollection)
        {
            SensorGroupsCollection containerCollection = groupsCollection;
            ISensorGroup parentGroup = null;
            ISensorGroup group = null;

            bool createdNewGroup = false;
            // The dictionary has only been added to, never removed from, and the walk relies on
            // ElementAt following that insertion order.
            for (int index = foundGroups.Keys.Count; index > 0; index--)
            {
                // Once one level has been created, every deeper level is also created, so the new
                // chain hangs under the new parent rather than under an existing group elsewhere.
                if (foundGroups.Values.ElementAt(index - 1) == null || createdNewGroup.Equals(true))
                {
                    createdNewGroup = true;
                    // The top level is created in the collection passed in; deeper levels go into
                    // the Groups of the level above, set at the end of each pass.
                    group = containerCollection.CreateGroup(foundGroups.Keys.ElementAt(index - 1));
                    if (group != null)
                    {
                        // Writing the new group back replaces the null so callers can read the
                        // created group with First(); the key order is unchanged.
                        foundGroups[foundGroups.Keys.ElementAt(index - 1)] = group;
                        // parentGroup is null on the first pass, so a created top-level group has
                        // no parent.
                        group.Parent = parentGroup;
                    }
                }
                else
                {
                    group = foundGroups.Values.ElementAt(index - 1);
                }
                // Descends one level so the next, deeper key is found or created inside this
                // group.
                containerCollection = group.Groups as SensorGroupsCollection;
                parentGroup = group;
            }
        }

        /// <summary>
        /// Recurses up the Parent chain, so the dictionary holds the group first and its topmost
        /// ancestor last. Two groups in the chain with the same Name make Dictionary.Add throw
        /// ArgumentException, and a null GetWritableDatabase throws NullReferenceException.
        /// </summary>
        public void GroupsToDuplicate(ref Dictionary<string, ISensorGroup> foundGroups, ISensorGroup existingParentGroup)
        {
            if (existingParentGroup != null)
            {
                // The lookup is by unique name in the writable database, so a group that exists
                // only in a read-only database gives null and will be created.
                ISensorGroup foundGroup = GetWritableDatabase().GetGroupByUniqueName(existingParentGroup.UniqueName);
                foundGroups.Add(existingParentGroup.Name, foundGroup);
                GroupsToDuplicate(ref foundGroups, existingParentGroup.Parent);
            }
        }
        #endregion //NEW_API

        public bool Open(string sensorDefinitionLocation, bool readOnly)
        {
            // Counted before opening so LoadingDB, BlockEvents and BulkChanges are already true
            // while the file loads. On success the count is lowered later by
            // StoredDatabaseCollectionComplete or by a false DBSensorsLoaded.
            m_iDatabasesLoading++;
            if (!m_locationMgr.Open(sensorDefinitionLocation, readOnly))
            {
                // The open failed at once, so the count added above is taken back here.
                m_iDatabasesLoading--;
                return false;
            }
            return true;
        }


        public bool ImportingDB
        {
            get
            {
                // A negative count, left when more decrements than increments happened, is reset
                // to zero on read.
                if (m_iImportingDatabase < 0)
                {
                    m_iImportingDatabase = 0;
                }
                return m_iImportingDatabase > 0;
            }
        }

        /// <summary>
        /// Both counters are raised so BlockEvents and BulkChanges read true for the whole import.
        /// Without a writable SensorDatabase, db is null and the method returns false through the
        /// null-coalescing operator.
        /// </summary>
        public bool ImportCANDBC(string fullDatabasePath)
        {
            m_iImportingDatabase++;
            m_iDatabasesLoading++;
            SensorDatabase db = this.GetWritableDatabase() as SensorDatabase;

            try
            {//ImportCANDBC
               return db?.ImportCANDBC(fullDatabasePath) ?? false;
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                // The message resource is formatted with a line break as its argument.
                string description = string.Format(Resources.IDS_DB_IMPORT_ERROR_MESSAGE, Environment.NewLine);
                // Import failures are shown to the user and turned into a false result instead of
                // being rethrown.
                NotificationManager.NotifyUser(NotificationType.ERROR, NotifyType.MESSAGE, Resources.IDS_SENSORMANAGEMENT_CAPTION, e.Message + Environment.NewLine + e.StackTrace, description);
                return false;
            }
            finally
            {
                // The finally block lowers both counters and raises DatabaseCollectionChanged on
                // success, on failure, and even when db is null.
                m_iDatabasesLoading--;
                m_iImportingDatabase--;
                if (DatabaseCollectionChanged != null)
                {
                    DatabaseCollectionChanged.Invoke(db);
                }
            }
        }

        /// <summary>
        /// Only a failed load (itemsLoaded false) lowers the loading count and raises
        /// ErrorOccurred; a successful load leaves the count to StoredDatabaseCollectionComplete.
        /// </summary>
        void m_locationMgr_DBSensorsLoaded(bool itemsLoaded)
        {
            if (itemsLoaded == false)
            {
                m_iDatabasesLoading--;
            }
            if (ErrorOccurred != null && itemsLoaded == false)
            {
                ErrorOccurred.Invoke();
            }
        }

        public bool LoadingDB
        {
            get
            {
                // The same negative-to-zero reset as ImportingDB.
                if (m_iDatabasesLoading < 0)
                {
                    m_iDatabasesLoading = 0;
                }
                return m_iDatabasesLoading > 0;
            }
        }

        /// <summary>
        /// True while any database is loading or importing.
        /// </summary>
        internal bool BlockEvents
        {
            get
            {
                return (LoadingDB || ImportingDB);
            }
        }

        /// <summary>
        /// Setting true calls BeginBulkChanges and setting false calls EndBulkChanges, so each true
        /// must be matched by a false. Setting true twice needs two falses before the database
        /// container sees the end.
        /// </summary>
        bool ISensorManager.BulkChanges
        {
            get
            {
                return this.BulkChanges;
            }
            set
            {
                if (value)
                {
                    BeginBulkChanges();
                }
                else
                {
                    EndBulkChanges();
                }
            }
        }

        /// <summary>
        /// Reads true for explicit bulk sections and also while loading or importing, so callers
        /// treat those phases as bulk work.
        /// </summary>
        public bool BulkChanges
        {
            get
            {
                lock (s_BulkChangeLock)
                {
                    if (m_iBulkChangesCounter < 0)
                    {
                        m_iBulkChangesCounter = 0;
                    }
                    return (m_iBulkChangesCounter > 0 || LoadingDB || ImportingDB);
                }
            }
        }

        /// <summary>
        /// Nested calls only count up; the writable database's container is told to begin only on
        /// the step from 0 to 1. Begin, Begin, End, End gives the container exactly one Begin and
        /// one End. With no writable SensorDatabase the container call is skipped, but the count
        /// still changes.
        /// </summary>
        public void BeginBulkChanges()
        {
            lock (s_BulkChangeLock)
            {
                m_iBulkChangesCounter++;
                if (m_iBulkChangesCounter == 1)
                {
                    SensorDatabase sdb = GetWritableDatabase() as SensorDatabase;
                    ((SELDAVIKSensorDatabaseSupport)sdb?.DatabaseContainer)?.BeginBulkChanges();
                }
            }
        }

        /// <summary>
        /// The container is told to end only on the step from 1 to 0. An extra End takes the count
        /// to -1, which the BulkChanges getter later resets to 0 without calling the container.
        /// </summary>
        public void EndBulkChanges()
        {
            lock (s_BulkChangeLock)
            {
                m_iBulkChangesCounter--;
                if (m_iBulkChangesCounter == 0)
                {
                    SensorDatabase sdb = GetWritableDatabase() as SensorDatabase;
                    ((SELDAVIKSensorDatabaseSupport)sdb?.DatabaseContainer)?.EndBulkChanges();
                }
            }
        }

        /// <summary>
        /// The loading and importing counters feed LoadingDB, ImportingDB, BlockEvents and
        /// BulkChanges.
        /// </summary>
        static private int m_iDatabasesLoading = 0;
        static private int m_iImportingDatabase = 0;
        static private int m_iBulkChangesCounter = 0;
        static object s_BulkChangeLock = new object();

        /// <summary>
        /// Close the requested sensor definition database
        /// </summary>
        public void Close(string SensorDefinitionLocation)
        {
            // Looked up before removal. For a path that is not open this is null; Remove(null)
            // then does nothing, but the location manager is still asked to close and both events
            // still fire.
            ISensorDatabase sensorDatabaseCollection = GetDatabaseCollectionByPath(SensorDefinitionLocation);

            lock (m_objCollectionLock)
            {
                m_DatabaseCollections.Remove(sensorDatabaseCollection);
            }

            bool databaseClosed = m_locationMgr.Close(SensorDefinitionLocation);

            //Notify we have closed the DB.
            if (DatabaseCollectionChanged != null)
            {
                // DatabaseCollectionChanged gets null here, while DataBaseClosed receives the
                // database that was removed.
                DatabaseCollectionChanged.Invoke(null);
            }
            if (DataBaseClosed != null)
            {
                DataBaseClosed.Invoke(sensorDatabaseCollection);
            }

            sensorDatabaseCollection = null;
        }

        public void GetOpenSensorLocations(out Array LocationNames, out Array LocationTypes)
        {
            // Passes straight through to the location manager.
            m_locationMgr.GetOpenSensorLocations(out LocationNames, out LocationTypes);
        }

        /// <summary>
        /// A null target leaves supportedSensors as null, not an empty array. Every database is
        /// scanned under the collection lock, and each entry is cast to SensorDatabase by the
        /// foreach, so a different ISensorDatabase implementation throws InvalidCastException.
        /// </summary>
        public void GetSupportedSensorNames(ISensorSettingsTarget sensorTarget, out Array supportedSensors)
        {
            supportedSensors = null;
            if (sensorTarget == null)
            {
                return;
            }
            List<string> foundSensors = new List<string>();
            lock (m_objCollectionLock)
            {
                foreach (SensorDatabase sdb in m_DatabaseCollections)
                {
                    foreach (Sensor sensor in sdb.GetAllSensors())
                    {
                        // Uses the strictest check: it stops at the first amplifier or capability
                        // failure and checks every amplifier mode.
                        if (SensorSupportedByTarget(sensorTarget, sensor))
                        {
                            foundSensors.Add(sensor.UniqueName);
                        }
                    }
                }
            }
            supportedSensors = foundSensors.ToArray();
        }

        public void GetSupportedSensorNamesForShortName(ISensorSettingsTarget sensorTarget, string strShortSensorName, out Array supportedSensorsForShortName)
        {
            supportedSensorsForShortName = null;
            if (sensorTarget == null)
            {
                return;
            }
            // With a non-null target, GetSupportedSensorNames always returns an array here, so the
            // foreach below does not see null.
            Array arrSupportedSensors = null;
            GetSupportedSensorNames(sensorTarget, out arrSupportedSensors);

            List<string> foundSensors = new List<string>();
            foreach (string strSensor in arrSupportedSensors)
            {
                // A null strShortSensorName formats as an empty string, so it then matches every
                // name that ends in the tab separator.
                if (strSensor != null && 
                    strSensor.EndsWith(string.Format("{0}{1}", SENSORNAMEPARTSPLITTER, strShortSensorName)))
                {
                    foundSensors.Add(strSensor);
                }
            }
            supportedSensorsForShortName = foundSensors.ToArray();
        }

       
        /// <summary>
        /// Same scan as GetSupportedSensorNames, but checkAllAmpModes is false, so only the
        /// target's current amplifier mode counts.
        /// </summary>
        public void GetSupportedSensorNamesForCurrentAmpMode(ISensorSettingsTarget sensorTarget, out Array supportedSensors)
        {
            supportedSensors = null;
            if (sensorTarget == null)
            {
                return;
            }
            List<string> foundSensors = new List<string>();
            lock (m_objCollectionLock)
            {
                foreach (SensorDatabase sdb in m_DatabaseCollections)
                {
                    foreach (Sensor sensor in sdb.GetAllSensors())
                    {
                        SensorNotSupportedByTargetReason reason;
                        Array unsupportedCaps = null;
                        Array unsupportedCapValues;
                        Dictionary<int, List<double>> unsupportedCapWithValues;
                        Array clippedCapValues = null;

                        if (SensorSupportedByTargetInternal(sensorTarget, sensor, out reason, out unsupportedCaps, out unsupportedCapValues, out unsupportedCapWithValues, out clippedCapValues, true, true, false, false))
                        {
                            foundSensors.Add(sensor.UniqueName);
                        }
                    }
                }
            }
            supportedSensors = foundSensors.ToArray();
        }

        public void GetSupportedSensorTypes(ISensorSettingsTarget sensorTarget, out Array supportedSensors)
        {
            supportedSensors = null;
            if (sensorTarget == null)
            {
                return;
            }
            List<SensorType> foundSensorTypes = new List<SensorType>();
            lock (m_objCollectionLock)
            {
                foreach (SensorDatabase sdb in m_DatabaseCollections)
                {
                    foreach (Sensor sensor in sdb.GetAllSensors())
                    {
                        // The Contains test runs first, so the capability check is skipped for a
                        // type already found; each type appears once, in the order first met.
                        if (!foundSensorTypes.Contains(sensor.SensorType) && SensorSupportedByTarget(sensorTarget, sensor))
                        {
                            foundSensorTypes.Add(sensor.SensorType);
                        }
                    }
                }
            }
            supportedSensors = foundSensorTypes.ToArray();
        }

        /// <summary>
        /// Values are single bits so SensorSupportedByTargetInternal can OR several reasons
        /// together; zero means supported.
        /// </summary>
        public enum SensorNotSupportedByTargetReason
        {
            IsUniqueAndAlreadyUsed = 0x01,
            NotSupported = 0x02,
            AmplifierNotSupported = 0x04,
            RequiredCapabilitiesNotSupported = 0x08,
            RequiredCapabilitiesValuesNotSupported = 0x10,
            NotAnalogChannel = 0x20, //not yet supported by any of the below methods
            NotTimerCounterChannel = 0x40, //not yet supported by any of the below methods
        }


        private bool SensorSupportedByTarget(ISensorSettingsTarget sensorTarget, Sensor sensor)
        {
            SensorNotSupportedByTargetReason reason;
            Array unsupportedCaps = null;
            Array unsupportedCapValues;
            Dictionary<int, List<double>> unsupportedCapWithValues;
            Array clippedCapValues = null;
            // Stops early on an invalid amplifier or an unsupported capability, checks all
            // amplifier modes, and does not override the uniqueness check.
            return SensorSupportedByTargetInternal(sensorTarget, sensor, out reason, out unsupportedCaps, out unsupportedCapValues, out unsupportedCapWithValues, out clippedCapValues, true, true, true, false);
        }

        //Returns info as to why sensor is not supported by target as well as all unsupported capabilities
        public bool SensorSupportedByTargetEx(ISensorSettingsTarget sensorTarget, Sensor sensor, out SensorNotSupportedByTargetReason unsupportedReason, out Array unsupportedCaps, out Array unsupportedCapValues, bool checkAllAmpModes)
        {
            Dictionary<int, List<double>> unsupportedCapWithValues;
            Array clippedCapValues = null;
            // Both exit flags are false, so every failing capability and value is collected before
            // the result is returned.
            return SensorSupportedByTargetInternal(sensorTarget, sensor, out unsupportedReason, out unsupportedCaps, out unsupportedCapValues, out unsupportedCapWithValues, out clippedCapValues, false, false, checkAllAmpModes, false);
        }

        public bool SensorSupportedByTargetEx(ISensorSettingsTarget sensorTarget, Sensor sensor, out SensorNotSupportedByTargetReason unsupportedReason, out Array unsupportedCaps, out Array unsupportedCapValues, bool checkAllAmpModes, bool overruleUniqueCheck)
        {
            Dictionary<int, List<double>> unsupportedCapWithValues;
            Array clippedCapValues = null;
            // Same as the overload above, except that overruleUniqueCheck lets a sensor already in
            // use pass the uniqueness gate.
            return SensorSupportedByTargetInternal(sensorTarget, sensor, out unsupportedReason, out unsupportedCaps, out unsupportedCapValues, out unsupportedCapWithValues, out clippedCapValues, false, false, checkAllAmpModes, overruleUniqueCheck);
        }

        public bool SensorSupportedByTargetEx(ISensorSettingsTarget sensorTarget, Sensor sensor, out SensorNotSupportedByTargetReason unsupportedReason, out Array unsupportedCaps, out Array unsupportedCapValues, out Dictionary<int, List<double>> unsupportedCapWithValues, out Array clippedCapValues, bool checkAllAmpModes, bool overruleUniqueCheck)
        {
            // Here bExitOnInvalidAmplifier is true, so an amplifier or capability failure returns
            // false early with only those outputs filled; value checks still run to the end.
            return SensorSupportedByTargetInternal(sensorTarget, sensor, out unsupportedReason, out unsupportedCaps, out unsupportedCapValues, out unsupportedCapWithValues, out clippedCapValues, true, false, checkAllAmpModes, overruleUniqueCheck);
        }


        /// <summary>
        /// All out values start empty and unsupportedReason gathers bits. The result is true only
        /// when no bit was set, except that a sensor with no required capabilities returns true
        /// straight after the amplifier and capability checks. Clipped capabilities are reported in
        /// clippedCapValues but never make the result false.
        /// </summary>
        private bool SensorSupportedByTargetInternal(ISensorSettingsTarget sensorTarget, Sensor sensor, out SensorNotSupportedByTargetReason unsupportedReason, out Array unsupportedCaps, out Array unsupportedCapValues, out Dictionary<int, List<double>> unsupportedCapWithValues, out Array clippedCapValues, bool bExitOnInvalidAmplifier, bool bExitOnUnsupportedCapability, bool checkAllAmpModes, bool overruleUniqueCheck)
        {
            unsupportedReason = 0;
            unsupportedCaps = null;
            unsupportedCapValues = null;
            unsupportedCapWithValues = null;
            clippedCapValues = null;

            if (sensor == null)
            {
                return false;
            }

            // The sensor must be usable (or the uniqueness check overruled) and must have the
            // Supported status bit; otherwise only the reason bits in the else branch are set.
            if ((sensor.CanBeUsed || overruleUniqueCheck) && (sensor.Status & SensorStatusMask.Supported) == SensorStatusMask.Supported)
            {
                List<Object> sensorCaps = new List<object>();
                foreach (ChannelCapabilitiesChecker li in sensor.requiredChannelCapabilities)
                {
                    sensorCaps.Add(li.Capabilities);
                }

                Array tmpArray;
                bool supportsSensorCaps;
                // The target reports whether the sensor's amplifier is supported and returns the
                // capability ids it cannot provide in tmpArray.
                sensorTarget.SupportsSensorCapabilities(sensor, sensorCaps.ToArray(), out tmpArray, out supportsSensorCaps, bExitOnInvalidAmplifier, checkAllAmpModes);
                if (!supportsSensorCaps)
                {
                    unsupportedReason |= SensorNotSupportedByTargetReason.AmplifierNotSupported;
                    if (bExitOnInvalidAmplifier)
                    {
                        return false;
                    }
                }

                List<int> unsupportedCapsList = new List<int>();
                if (tmpArray != null)
                {
                    foreach (object obj in tmpArray)
                    {
                        // Only int entries are taken as capability ids; any other element type is
                        // ignored.
                        if (obj is int)
                        {
                            unsupportedCapsList.Add((int)obj);
                        }
                    }
                }
                tmpArray = null;

                if (unsupportedCapsList.Count > 0)
                {
                    unsupportedReason |= SensorNotSupportedByTargetReason.RequiredCapabilitiesNotSupported;
                    unsupportedCaps = unsupportedCapsList.ToArray();
                    // This early exit is also governed by bExitOnInvalidAmplifier, not by
                    // bExitOnUnsupportedCapability.
                    if (bExitOnInvalidAmplifier)
                    {
                        return false;
                    }
                }

                //Return if there are no capability values to check
                if (sensorCaps.Count == 0)
                {
                    // With no required capabilities there are no values to check, and true is
                    // returned directly rather than through the final test of unsupportedReason.
                    return true;
                }


                //Check sensor capability values
                List<int> unsupportedValuesCapsList = new List<int>();
                List<int> clippedCapsList = new List<int>();
                // Created only at this point, so the dictionary stays null for sensors rejected
                // earlier or with no required capabilities.
                unsupportedCapWithValues = new Dictionary<int, List<double>>();
                foreach (ChannelCapabilitiesChecker li in sensor.requiredChannelCapabilities)
                {
                    // Capabilities that demand no particular values need only the support check
                    // above.
                    if (li.Values.Count == 0)
                    {
                        continue;
                    }
                    // A capability the target lacks entirely is not value-checked again; the exit
                    // flag decides between stopping the loop and moving on.
                    if (unsupportedCapsList.Contains(li.Capabilities))
                    {
                        if (bExitOnUnsupportedCapability)
                        {
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // Covers a capability listed in more than one checker: once one checker's
                    // values failed, later checkers for the same id are skipped.
                    if (unsupportedValuesCapsList.Contains(li.Capabilities))
                    {
                        if (bExitOnUnsupportedCapability)
                        {
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    Array tmpCapValues;
                    SensorEntryType sensorEntryType;
                    // The target returns its allowed values for this capability and
                    // sensorEntryType, which tells how those values are to be read.
                    sensorTarget.GetSupportedCapabilityValues(li.Capabilities, out tmpCapValues, out sensorEntryType);

                    List<double> capValues = new List<double>();
                    if (tmpCapValues != null)
                    {
                        foreach (object obj in tmpCapValues)
                        {
                            // Int values are widened to double so one list covers both; values of
                            // other types are dropped.
                            if (obj is int)
                            {
                                capValues.Add((int)obj);
                            }
                            else if (obj is double)
                            {
                                capValues.Add((double)obj);
                            }
                        }
                    }

                    bool bLists = false;
                    bool bClipped = false;
                    // When no special matching is needed, each required value is tested below.
                    // Otherwise bLists false marks the whole capability unsupported, and bLists
                    // true only records a clipped result when bClipped is set.
                    if (!li.RequiresSpecialValueMatching(capValues, out bLists, out bClipped))
                    {
                        bool ok = true;
                        foreach (double value in li.Values)
                        {
                            // RANGE and MAXIMUM are checked the same way: the value must lie
                            // between the first and last allowed value, with fewer than two values
                            // counting as a failure. With capValues [0, 10], the value 12 fails.
                            if (sensorEntryType == SensorEntryType.RANGE)
                            {
                                if (capValues.Count < 2)
                                {
                                    ok = false;
                                }
                                else if (value < capValues[0])
                                {
                                    ok = false;
                                }
                                else if (value > capValues[capValues.Count - 1])
                                {
                                    ok = false;
                                }
                            }
                            else if (sensorEntryType == SensorEntryType.MAXIMUM)
                            {
                                if (capValues.Count < 2)
                                {
                                    ok = false;
                                }
                                else if (value < capValues[0])
                                {
                                    ok = false;
                                }
                                else if (value > capValues[capValues.Count - 1])
                                {
                                    ok = false;
                                }
                            }
                            else if (!capValues.Contains(value))
                            {
                                ok = false;
                            }
                            if (!ok)
                            {
                                // Failing values are listed per capability id; for example,
                                // capability 7 with a failing value 12 gives an entry 7 → [12].
                                if (!unsupportedCapWithValues.ContainsKey(li.Capabilities))
                                {
                                    unsupportedCapWithValues.Add(li.Capabilities, new List<double>());
                                }
                                unsupportedCapWithValues[li.Capabilities].Add(value);
                            }
                        }
                        if (!ok)
                        {
                            // The capability id goes into unsupportedCapValues once after its
                            // values have been checked; with the exit flag set the loop stops
                            // here.
                            unsupportedValuesCapsList.Add(li.Capabilities);
                            if (bExitOnUnsupportedCapability)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (!bLists)
                        {
                            // In this branch every required value of the capability is listed as
                            // unsupported.
                            unsupportedValuesCapsList.Add(li.Capabilities);
                            if (!unsupportedCapWithValues.ContainsKey(li.Capabilities))
                            {
                                unsupportedCapWithValues.Add(li.Capabilities, new List<double>());
                            }
                            foreach (double value in li.Values)
                            {
                                unsupportedCapWithValues[li.Capabilities].Add(value);
                            }
                            if (bExitOnUnsupportedCapability)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (bClipped)
                            {
                                // Clipped capabilities are only reported back to the caller and do
                                // not change the result.
                                clippedCapsList.Add(li.Capabilities);
                            }
                        }
                    }
                }


                if (unsupportedValuesCapsList.Count > 0)
                {
                    // Without the exit flag the method goes on, and the final test returns false
                    // anyway because this bit is set.
                    unsupportedReason |= SensorNotSupportedByTargetReason.RequiredCapabilitiesValuesNotSupported;
                    unsupportedCapValues = unsupportedValuesCapsList.ToArray();
                    if (bExitOnUnsupportedCapability)
                    {
                        return false;
                    }
                }

                if (clippedCapsList.Count > 0)
                {
                    clippedCapValues = clippedCapsList.ToArray();
                }
            }
            else
            {
                // Both gate reasons can be set together when the sensor is in use and also lacks
                // the Supported bit.
                if (!sensor.CanBeUsed)
                {
                    unsupportedReason |= SensorNotSupportedByTargetReason.IsUniqueAndAlreadyUsed;
                }
                if ((sensor.Status & SensorStatusMask.Supported) != SensorStatusMask.Supported)
                {
                    unsupportedReason |= SensorNotSupportedByTargetReason.NotSupported;
                }
            }

            return (unsupportedReason == 0);
        }



        /// <summary>
        /// Searches databases in list order and returns the first match, so a unique name present
        /// in two databases resolves to the earlier one; null when none has it.
        /// </summary>
        public ISensor GetSensorByUniqueName (string uniqueSensorName)
        {
            ISensor sensor = null;
            lock (m_objCollectionLock)
            {
                foreach (ISensorDatabase sdb in m_DatabaseCollections)
                {
                    sensor = sdb.GetSensorByUniqueName(uniqueSensorName);
                    if (sensor != null)
                    {
                        break;
                    }
                }
            }
            return sensor;
        }

        //Show Sensor Status Messages (i.e. if sensor needs to be adapted, or when calibration is expired)
        public static void CheckSensorAllowed(ISensor sensor)
        {
            // Builds one message from two checks and calls NotifyUser for any non-null sensor,
            // even when both checks pass and the message is empty.
            string message = string.Empty;

            if (sensor != null)
            {
                // Triggered only when every bit of SupportedObsolete is present in Status.
                if ((sensor.Status & SensorStatusMask.SupportedObsolete) == SensorStatusMask.SupportedObsolete)
                {
                    message += String.Format(Resources.IDS_SENSOR_NEEDS_ADAPTATION_TEXT, sensor.Name, Environment.NewLine);
                }
                // Expiry is reported only when both dates are set (not DateTime.MinValue) and both
                // lie before the local current time.
                if (sensor.CalibrationDate != DateTime.MinValue && sensor.CalibrationDate < DateTime.Now &&
                    sensor.CalibrationExpiration != DateTime.MinValue && sensor.CalibrationExpiration < DateTime.Now)
                {
                    // Puts a blank line between the two messages when both apply.
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += Environment.NewLine;
                        message += Environment.NewLine;
                    }
                    message += String.Format(Resources.IDS_SENSOR_CAL_DATE_EXPIRED_TEXT, sensor.Name, Environment.NewLine);
                }
                string title = Resources.IDS_SENSORMANAGEMENT_CAPTION;
                NotificationManager.NotifyUser(NotificationType.INFORMATION, NotifyType.MESSAGE, title, message, message);
            }
        }
        #endregion //ISensorManager

        internal ISensorDatabase CreateDatabaseCollection(bool isreadonly, string dbPath) 
        {
            //Close the currently open database with the same path before recreating it.
            ISensorDatabase toClose = null;

            // A database already open at the same path is removed and announced as closed before
            // the new one is created, so the list keeps at most one entry per exact path.
            toClose = GetDatabaseCollectionByPath(dbPath);
            if (toClose != null)
            {
                 lock (m_objCollectionLock)
                 {
                     m_DatabaseCollections.Remove(toClose);
                 }

                if (DatabaseCollectionChanged != null)
                {
                    DatabaseCollectionChanged.Invoke(null);
                }
                if (DataBaseClosed != null)
                {
                    DataBaseClosed.Invoke(toClose);
                }
            }

            string name;
            string dbTitle;
            // Only the path matching SELDAVIK_ENG_DB exactly gets the fixed name; any other path
            // is named as a user database.
            if(dbPath == Instance.SELDAVIK_ENG_DB)
            {
                name = Resources.IDS_SELDAVIK_DB_NAME;
                dbTitle = Resources.ResourceManager.GetString("IDS_SELDAVIK_DB_NAME", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                int writableDBs = 0;
                lock (m_objCollectionLock)
                {
                    // Counted after any same-path entry was removed and before the new database is
                    // added. With no writable database yet the suffix is empty, leaving a trailing
                    // space after the name; with one writable database the new name ends in " 1".
                    writableDBs = m_DatabaseCollections.Count(n => !n.ReadOnly);
                }

                // The title uses the invariant-culture resource string, while the name uses the
                // resource for the current culture.
                string dbtitle = Resources.ResourceManager.GetString("IDS_USER_DB_NAME", System.Globalization.CultureInfo.InvariantCulture);
                name = Resources.IDS_USER_DB_NAME + " " + (writableDBs == 0 ? string.Empty : string.Format("{0}", writableDBs));
                dbTitle = dbtitle + " " + (writableDBs == 0 ? string.Empty : string.Format("{0}", writableDBs));
            }

            ISensorDatabase DBCollection = new SensorDatabase(isreadonly, dbPath, name, dbTitle);
            lock (m_objCollectionLock)
            {
                // Appended at the end, so a writable database opened earlier keeps priority in
                // GetWritableDatabase.
                m_DatabaseCollections.Add(DBCollection);
            }
            return DBCollection;
        }

        internal void StoredDatabaseCollectionComplete(ISensorDatabase sdb)
        {
            // A null database changes nothing, and the loading count raised by Open stays up.
            if (sdb != null)
            {
                //per current jira, we don't want the db data manage complaining about new guys updating when a new db ie opened in that case
                m_iDatabasesLoading--;

                if (DatabaseCollectionChanged != null)
                {
                    DatabaseCollectionChanged.Invoke(sdb);
                }
                //Notify we have successfully opened
                if (DataBaseOpened != null)
                {
                    DataBaseOpened.Invoke(sdb);
                }
            }
        }

        /// <summary>
        /// Returns the first database in list order that is not read-only, or null when none is
        /// open; Duplicate and GroupsToDuplicate dereference the result without checking it.
        /// </summary>
        public ISensorDatabase GetWritableDatabase()
        {
            ISensorDatabase sdbc = null;
            lock (m_objCollectionLock)
            {
                foreach (ISensorDatabase sdb in m_DatabaseCollections)
                {
                    if (!sdb.ReadOnly)
                    {
                        sdbc = sdb;
                        break;
                    }
                }
            }
            return sdbc;
        }

        #region Helper Methods

        public ReadOnlyCollection<ISensorDatabase> DatabaseCollections
        {
            get
            {
                lock (m_objCollectionLock)
                {
                    // Returns a copy taken under the lock, so callers can enumerate it while other
                    // threads change the real list.
                    return new ReadOnlyCollection<ISensorDatabase>(new List<ISensorDatabase>(m_DatabaseCollections));
                }
            }
            set
            {
                lock (m_objCollectionLock)
                {
                    // Replaces the list with a copy of value, so later changes to the caller's
                    // collection do not reach the manager; a null value throws
                    // ArgumentNullException.
                    m_DatabaseCollections = new List<ISensorDatabase>(value);
                }
            }
        }

        public ISensorDatabases SensorDatabasesCollection
        {
            get
            {
                // A new SensorDatabases wrapper is built from a snapshot on every read.
                SensorDatabases SensorDatabases = new SensorDatabases();
                foreach(ISensorDatabase collection in this.DatabaseCollections)
                {
                    SensorDatabases.AddSensorDatabase(collection);
                }
                return SensorDatabases;
            }
        }

        public ISensorDatabase GetDatabaseCollectionByPath(string path)
        {
            ISensorDatabase persistedCollection = null;

            // Scans the snapshot without breaking, so the last entry whose Path equals path (an
            // exact, case-sensitive comparison) wins; null when none matches.
            foreach (ISensorDatabase dbCollection in this.DatabaseCollections)
            {
                if (dbCollection.Path.Equals(path))
                {
                    persistedCollection = dbCollection;
                }
            }

            return persistedCollection;
        }
        #endregion
    }
}
