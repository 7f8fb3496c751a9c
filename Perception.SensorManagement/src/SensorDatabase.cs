/*
 * Keeps an in-memory set of sensors and a tree of sensor groups, and copies sensor renames and
 * removals to an attached storage container unless the database is read-only. Both constructors
 * hook the rename and removal handlers, and Dispose unhooks them. When the database is writable,
 * DatabaseContainer must be set before any sensor is renamed or removed. Group lookups flatten the
 * whole group tree again on every call, and CAN import wraps its work in a bulk-change bracket on
 * the container.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using PerceptionCommon;
using Perception.Core.Extensions;

namespace Perception.SensorManagement
{
  [ComVisible(true)]
  public class SensorDatabase : ISensorDatabase, IDisposable
  {
#region Members

    private bool m_ReadOnly;
    private String m_Path;
    private String m_DisplayName;
    private ManagerSensors m_sensors = new ManagerSensors();
    private SensorGroupsCollection m_groups;
    private ISensorStorageContainer m_Database;

#endregion // Members

#region ctor

    /// <summary>
    /// Leaves ReadOnly false and Path, DisplayName and SensorIDName null, but hooks the same
    /// handlers as the public constructor.
    /// </summary>
    private SensorDatabase()
    {
      m_groups = new SensorGroupsCollection(this, useUniqueNames: true);
      m_sensors.SensorRenamed += m_Sensors_SensorRenamed;
      m_sensors.SensorRemoved += m_Sensors_SensorRemoved;
    }

    public SensorDatabase(bool readOnly, string path, string displayName, string sensorIDName)
    {
      ReadOnly = readOnly;
      Path = path;
      DisplayName = displayName;
      SensorIDName = sensorIDName;
      m_groups = new SensorGroupsCollection(this, useUniqueNames: true);
      m_sensors.SensorRenamed += m_Sensors_SensorRenamed;
      m_sensors.SensorRemoved += m_Sensors_SensorRemoved;
    }

#endregion // ctor

#region IDisposable Support

    private bool disposedValue;

    /// <summary>
    /// The disposedValue flag makes repeated calls no-ops, and handlers are detached and sensors
    /// disposed only when disposing is true.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if(!disposedValue)
      {
        if(disposing)
        {
          m_sensors.SensorRenamed -= m_Sensors_SensorRenamed;
          m_sensors.SensorRemoved -= m_Sensors_SensorRemoved;
          m_sensors.Dispose();
        }

        disposedValue = true;
      }
    }

    /// <summary>
    /// Because this is an explicit interface implementation, callers must hold the object as
    /// IDisposable to call it.
    /// </summary>
    void IDisposable.Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

#endregion // IDisposable Support

#region ISensorDatabase Members

    public bool ReadOnly
    {
      get { return m_ReadOnly; }
      set { m_ReadOnly = value; }
    }

    public string Path
    {
      get { return m_Path; }
      set { m_Path = value; }
    }

    public string DisplayName
    {
      get { return m_DisplayName; }
      set { m_DisplayName = value; }
    }

    public string SensorIDName { get; private set; }

    public ISensorStorageContainer DatabaseContainer
    {
      get { return m_Database; }
      set { m_Database = value; }
    }

    public ISensorGroups Groups
    {
      get { return m_groups; }
    }

    public ISensors Sensors
    {
      get { return m_sensors; }
    }

    /// <summary>
    /// In read-only mode a removal stays in memory only, and the container is not touched.
    /// </summary>
    public void m_Sensors_SensorRemoved(ISensor Sensor)
    {
      if(ReadOnly == false)
        DatabaseContainer.RemoveSensor(Sensor);
    }

    /// <summary>
    /// The container must be a SELDAVIKSensorDatabaseSupport, or the cast throws when the database
    /// is writable. Only the new name is passed, under the key "Name".
    /// </summary>
    public void m_Sensors_SensorRenamed(ISensor Sensor, string oldName, string newName)
    {
      Dictionary<object, object> info = new Dictionary<object, object>();
      info.Add("Name", newName);
      if(ReadOnly == false)
        ((SELDAVIKSensorDatabaseSupport)DatabaseContainer).SaveSensor(Sensor, info);
    }

    /// <summary>
    /// Copies the sensors into a new list, so the result is a snapshot that later changes to
    /// Sensors do not affect.
    /// </summary>
    public ReadOnlyCollection<ISensor> GetAllSensors()
    {
      List<ISensor> lstSensors = new List<ISensor>();
      foreach(ISensor itfSensor in (SensorsCollection)Sensors)
        lstSensors.Add(itfSensor);
      return new ReadOnlyCollection<ISensor>(lstSensors);
    }

    public ISensor GetSensorByUniqueName(String uniqueSensorName)
    {
      return m_sensors[uniqueSensorName];
    }

    public ReadOnlyCollection<ISensorGroup> GetAllGroups()
    {
      List<ISensorGroup> lstGroups = new List<ISensorGroup>();
      SensorGroupsCollection seldavikGroups = Groups as SensorGroupsCollection;
      List<ISensorGroup> directGroups = new List<ISensorGroup>();
      foreach(ISensorGroup itfGroup in seldavikGroups)
        directGroups.Add(itfGroup);
      lstGroups.AddRange(directGroups);
      // Example: top groups A and B, where A holds A1, A1 holds A1a, and B holds B1. The loop
      // yields A, B, then A1, A1a from A, then B1 from B.
      foreach(ISensorGroup itfGroup in directGroups)
      {
        ReadOnlyCollection<ISensorGroup> subGroups = GetGroupsFromGroups(itfGroup);
        lstGroups.AddRange(subGroups);
      }
      return new ReadOnlyCollection<ISensorGroup>(lstGroups);
    }

    /// <summary>
    /// A null group, or a Groups value that is not a SensorGroupsCollection, gives an empty list
    /// and ends the recursion.
    /// </summary>
    private ReadOnlyCollection<ISensorGroup> GetGroupsFromGroups(ISensorGroup itfSensorGroup)
    {
      List<ISensorGroup> lstGroups = new List<ISensorGroup>();
      if(itfSensorGroup != null)
      {


        SensorGroupsCollection seldavikGroups = itfSensorGroup.Groups as SensorGroupsCollection;
        if(seldavikGroups != null)
        {
          List<ISensorGroup> directGroups = new List<ISensorGroup>();
          foreach(ISensorGroup itfGroup in seldavikGroups)
            directGroups.Add(itfGroup);
          lstGroups.AddRange(directGroups);
          foreach(ISensorGroup itfGroup in directGroups)
          {
            ReadOnlyCollection<ISensorGroup> subGroups = GetGroupsFromGroups(itfGroup);
            lstGroups.AddRange(subGroups);
          }
        }
      }
      return new ReadOnlyCollection<ISensorGroup>(lstGroups);
    }

    /// <summary>
    /// Rebuilds the full flattened list on each call and returns the first match in that order, or
    /// null if no group matches.
    /// </summary>
    public ISensorGroup GetGroupByUniqueName(String uniqueGroupName)
    {
      ISensorGroup result = null;
      ReadOnlyCollection<ISensorGroup> groups = GetAllGroups();
      foreach(ISensorGroup group in groups)
      {
        if(group.UniqueName.Equals(uniqueGroupName))
        {
          result = group;
          break;
        }
      }
      return result;
    }

    /// <summary>
    /// Any exception from the import is rethrown. The finally block still calls EndBulkChanges, so
    /// a failed import never leaves the bulk bracket open.
    /// </summary>
    internal bool ImportCANDBC(string fullDatabasePath)
    {
      var sman = SensorManager.Instance;

      var cidm = new CanImportDataManager(sman, this);

      ((SELDAVIKSensorDatabaseSupport)DatabaseContainer).BeginBulkChanges();
      try
      {
        string groupUniqueName = "Imported";
        // A group named "Imported" anywhere in the tree is reused. If none exists, a new one is
        // created among the top-level groups.
        var group = this.GetGroupByUniqueName(groupUniqueName);
        if(group == null)
          group = this.m_groups.CreateGroup(groupUniqueName, -1);
        cidm.ImportCANDatabase(fullDatabasePath, group, false);
      }
      catch(Exception)
      {
        throw;
      }
      finally
      {
        ((SELDAVIKSensorDatabaseSupport)DatabaseContainer).EndBulkChanges();
      }

      return true;
    }

    #endregion
  }
}
