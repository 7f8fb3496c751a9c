/*
 * Exposes a setpoint collection as a COM-visible data source by registering itself on the
 * DataManager pool entry at a validated path. It carries no data: Data, values, sweeps and units
 * are null, and GetUTCTime reports Valid false. The constructor normalises the path and registers
 * the source, RenameInPool moves the entry, and Dispose removes the source again. All instances
 * share one DataManager through a static field, which the first constructor creates.
 */
using Perception.Common;
using Perception.Core.Diagnostics;
using Perception.DataSrc.Core;
using System;
using System.Runtime.InteropServices;
using RecordingInterface;
using DataSrcManager;

namespace Perception.SetpointData
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class SetpointsDatasource: IDataSrc, IDisposable

    {

        void IDataSrc.Data(double StartTime, double EndTime, out object Data)
        {
            Data = null;
        }

        DataSourceDataType IDataSrc.DataType
        {
            // Flags it as state data reachable only through communication, not sampled data.
            get { return DataSourceDataType.eStateData| DataSourceDataType.eCommOnly; }
        }

        void IDataSrc.GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            // The outputs are constants and Valid is false, so they carry no real time.
            Year = 2000;
            YearDay = 266;
            Time = 43200.0d;
            Valid= false;
        }

        object IDataSrc.GetValueAtTime(double Time)
        {
            return null;
        }

        string IDataSrc.Name
        {
            get { return _name; }
        }

        IProperties IDataSrc.Properties
        {
            get { return _props; }
        }

        DataSourceStatus IDataSrc.Status
        {
            get { return DataSourceStatus.eOperational; }
        }

        IDataSweeps IDataSrc.Sweeps
        {
            get { return null; }
        }

        DataSourceTimeInfo IDataSrc.TimeInfo
        {
            get { return DataSourceTimeInfo.efixedInterval; }
        }

        object IDataSrc.Value
        {
            get { return null;  }
        }

        string IDataSrc.XUnit
        {
            get { return null; }
        }

        string IDataSrc.YUnit
        {
            get { return null; }

        }

        private string _name = string.Empty;
        private string _path = string.Empty;
        private DataSrcProperties _props;
        /// <summary>
        /// Static and lazily created by the first constructor, then shared by every instance.
        /// </summary>
        private static DataManager _dataManager;
        internal SetpointsDatasource(string path, string name)
        {
            _path = path;
            _name = name;
            _props = new DataSrcProperties();
            if (_dataManager == null)
            {
                _dataManager = new DataManagerClass();
            }
            // The path is rewritten in place to a complete valid name before it serves as the pool
            // key.
            _dataManager.MakeValidName(ref _path, DataManagerValidateName.NameComplete);

            RegisterInPool();

        }

        private void RegisterInPool()
        {
            PoolEntry poolEntry = _dataManager.PoolEntries[_path];
            // A null entry leaves the source unregistered without any error.
            if (poolEntry != null)
            {
                poolEntry.EntryType = PoolEntryType.DataSource;
                poolEntry.DataSource = this;
            }
        }

        private void RemoveFromPool()
        {
            PoolEntry poolEntry = _dataManager.PoolEntries[_path];
            if (poolEntry != null)
            {
                poolEntry.RemoveDataSource(this);
            }
        }

        internal void RenameInPool(string path, string name)
        {
            // The entry is looked up under the old _path, and _path and _name change only after
            // the rename; with no entry nothing changes.
            PoolEntry poolEntry = _dataManager.PoolEntries[_path];
            if (poolEntry != null)
            {
                _dataManager.MakeValidName(ref path, DataManagerValidateName.NameComplete);
                // The out entry returned by Rename is not used.
                poolEntry.Rename(path, out PoolEntry poolDummy);
                _path = path;
                _name = name;
            }
        }

        void IDisposable.Dispose()
        {
            // Unregisters from the entry at the current path, so a rename before disposal is
            // respected.
            RemoveFromPool();
        }
    }
}
