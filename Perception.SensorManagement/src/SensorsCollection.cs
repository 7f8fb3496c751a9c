/*
 * Keeps an ordered list of sensors and a lookup keyed by either each sensor's unique name or its
 * plain name, chosen at construction. Adding a sensor puts it in both, calls MakeUniqueShortName
 * when its key is already taken, and subscribes to its rename and required-setting events so the
 * lookup follows renames. Removing a sensor undoes all three steps. Added, removed and
 * required-setting notifications are raised only while the sensor manager is not blocking events.
 * Callers read by string key or one-based position, enumerate over a snapshot copy, and dispose to
 * unhook and dispose every held sensor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PerceptionCommon;
using Perception.Core.Extensions;

namespace Perception.SensorManagement
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(PerceptionCommon._ISensorsEvents))]
    public class SensorsCollection : ISensors, System.Collections.IEnumerable, IEnumerable<ISensor>, IDisposable
    {
        /// <summary>
        /// Guards both the list and the dictionary; the added and removed events are raised after
        /// it is released.
        /// </summary>
        object m_lock = new object();

        #region Public Delegates

        public delegate void ISensorDelegate(ISensor sensor);

        public delegate void ISensorRenamedDelegate(ISensor sensor, string oldName, string newName);

        #endregion

        #region Events
        public event ISensorRenamedDelegate SensorRenamed;
        public event ISensorDelegate SensorAdded;
        public event ISensorDelegate SensorRemoved;
        public event ISensorDelegate RequiredSettingChanged;

        #endregion

        /// <summary>
        /// The list of sensors
        /// </summary>
        List<ISensor> m_lstSensors = new List<ISensor>();
        Dictionary<string, ISensor> _dicSensors = new Dictionary<string, ISensor>();
        private bool disposedValue;
        /// <summary>
        /// Fixed at construction; it picks both the lookup key and which rename event HookSensor
        /// and UnhookSensor use, so keys and rename handling stay consistent.
        /// </summary>
        private readonly bool _useUniqueNames;

        public SensorsCollection(bool useUniqueNames)
        {
            this._useUniqueNames = useUniqueNames;
        }

        internal virtual void AddSensor(ISensor SensorToAdd)
        {
            lock (m_lock)
            {
                // The same instance added twice is a no-op and raises no event.
                if (m_lstSensors.Contains(SensorToAdd))
                    return;

                Sensor objSensor;

                m_lstSensors.Add(SensorToAdd);
                // The key is checked against the dictionary before the sensor's short name is made
                // unique.
                if (_dicSensors.ContainsKey(GetSensorKey(SensorToAdd)))
                {
                    //We have the parameter name duplication
                    objSensor = (Sensor)SensorToAdd;
                    objSensor?.MakeUniqueShortName();
                }
                // The key is read again here rather than reused, since MakeUniqueShortName may
                // have changed it.
                _dicSensors.Add(GetSensorKey(SensorToAdd), SensorToAdd);

                objSensor = SensorToAdd as Sensor;
                HookSensor(objSensor);

            }

            // Raised outside the lock, so handlers can call back into the collection.
            FireSensorAdded(SensorToAdd);

        }

        private string GetSensorKey(ISensor sensor)
        {
            // A null sensor maps to an empty key.
            if (sensor is null)
                return string.Empty;

            return _useUniqueNames ? sensor.UniqueName : sensor.Name;

        }

        private void FireSensorAdded(ISensor sensor)
        {
            // BlockEvents on the sensor manager silences this event for every subscriber.
            if (SensorAdded != null && !SensorManager.Instance.BlockEvents)
                SensorAdded.Invoke(sensor);
        }

        private void HookSensor(Sensor objSensor)
        {
            if (objSensor is null)
                return;

            // UnhookSensor must remove exactly these handlers, so both methods branch on
            // _useUniqueNames in the same way.
            objSensor.RequiredSettingChanged += new Sensor.ISensorDelegate(objSensor_RequiredSettingChanged);
            if (_useUniqueNames)
                objSensor.UniqueNameChanged += new Sensor.ISensorRenamedDelegate(Sensor_NameChanged);
            else
                objSensor.Renamed += new Sensor.ISensorRenamedDelegate(Sensor_NameChanged);
        }

        /// <summary>
        /// This method is required to handle name change 
        /// </summary>
        /// <param name="sensor">The sensor that was renamed</param>
        /// <param name="oldName">The old name</param>
        /// <param name="newName">The new (current) name</param>
        private void Sensor_NameChanged(ISensor sensor, string oldName, string newName)
        {
            lock (m_lock)
            {
                // An empty oldName means there is no prior entry to drop. The indexer assignment
                // then adds or overwrites, so renaming onto a key another sensor holds replaces
                // that sensor in the lookup but not in the list.
                if (!string.IsNullOrEmpty(oldName))
                    _dicSensors.Remove(oldName);
                _dicSensors[newName] = sensor;
            }
        }

        private void objSensor_RequiredSettingChanged(ISensor itfSensor)
        {
            if (RequiredSettingChanged != null && !SensorManager.Instance.BlockEvents)
                RequiredSettingChanged.Invoke(itfSensor);
        }

        private void UnhookSensor(Sensor objSensor)
        {
            if (objSensor is null)
                return;

            // Removing a freshly built delegate works because delegate equality compares target
            // and method, not instance.
            objSensor.RequiredSettingChanged -= new Sensor.ISensorDelegate(objSensor_RequiredSettingChanged);
            if (_useUniqueNames)
                objSensor.UniqueNameChanged -= new Sensor.ISensorRenamedDelegate(Sensor_NameChanged);
            else
                objSensor.Renamed -= new Sensor.ISensorRenamedDelegate(Sensor_NameChanged);
        }


        internal virtual void RemoveSensor(ISensor Sensor)
        {
            // The dictionary entry removed is the one under the sensor's current key.
            var objSensor = Sensor as Sensor;
            lock (m_lock)
            {
                m_lstSensors.Remove(objSensor);
                _dicSensors.Remove(GetSensorKey(objSensor));
                UnhookSensor(objSensor);
            }
            // Raised whether or not the sensor was actually held.
            FireSensorRemoved(Sensor);
        }

        private void FireSensorRemoved(ISensor sensor)
        {
            if (SensorRemoved != null && !SensorManager.Instance.BlockEvents)
                SensorRemoved.Invoke(sensor);
        }


        public int Count
        {
            get
            {
                lock (m_lock)
                    return m_lstSensors.Count;
            }
        }


        /// <summary>
        /// A string looks up the dictionary; an int or long is a one-based position in insertion
        /// order; any other type, or a miss, returns null rather than throwing.
        /// </summary>
        public ISensor this[object NameOrIndex]
        {
            get
            {
                ISensor itfSensor = null;
                if (NameOrIndex is string)
                {
                    if (_dicSensors.ContainsKey((string)NameOrIndex))
                        itfSensor = _dicSensors[(string)NameOrIndex];
                }
                else if (NameOrIndex is int)
                {
                    itfSensor = GetItemByIndex((int)NameOrIndex);
                }
                else if (NameOrIndex is long)
                {
                    long l = (long)NameOrIndex;
                    itfSensor = GetItemByIndex((int)l);
                }
                return itfSensor;
            }
        }

        private ISensor GetItemByIndex(int nIndex)
        {
            // Turns the one-based position into an index. For example, 1 returns the first sensor,
            // while 0 or Count+1 returns null.
            nIndex--;
            if (nIndex >= 0 && nIndex < m_lstSensors.Count)
                return m_lstSensors[nIndex];
            return null;
        }

        #region IEnumerator< Sensor > Members

        public IEnumerator<ISensor> GetEnumerator()
        {
            lock (m_lock)
            {
                // The copy is taken under the lock, so the enumeration sees a fixed snapshot that
                // later adds and removes cannot disturb.
                return new ReadOnlyCollection<ISensor>(new List<ISensor>(m_lstSensors)).GetEnumerator();
            }
        }

        #endregion

        #region IEnumerator Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (m_lock)
            {
                return new ReadOnlyCollection<ISensor>(new List<ISensor>(m_lstSensors)).GetEnumerator();
            }
        }

        #endregion

        #region ISensor Members

        /// <summary>
        /// Follows the same BlockEvents rule; the lookup itself is re-keyed separately by
        /// Sensor_NameChanged.
        /// </summary>
        internal void FireSensorRenamed(ISensor sensor, string strOldName, string strNewName)
        {
            if (SensorRenamed != null && !SensorManager.Instance.BlockEvents)
                SensorRenamed.Invoke(sensor, strOldName, strNewName);

        }

        #endregion

        #region ISensor Members


        System.Collections.IEnumerator ISensors.GetEnumerator()
        {
            // Gives the ISensors enumerator the same snapshot as the public one.
            return GetEnumerator();
        }

        #endregion

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Each sensor is unhooked before it is disposed, so its events no longer reach
                    // this collection.
                    foreach (var objSensor in m_lstSensors)
                    {
                        UnhookSensor(objSensor as Sensor);
                        objSensor?.Dispose();
                    }
                    m_lstSensors.Clear();
                    _dicSensors.Clear();
                }
                // Subscribers are dropped even when disposing is false.
                SensorRenamed = null;
                SensorAdded = null;
                SensorRemoved = null;
                RequiredSettingChanged = null;
                // This flag makes every later Dispose call a no-op.
                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
