/*
 * Presents a recording data source, identified by its dotted name, as a power wizard data
 * provider. The identifier is derived from the name's dotted parts. Color, units and data type are
 * read on demand from a data source that is looked up by name and cached. The data access and
 * notification members return empty, null or NaN results and ignore subscribers, and
 * ProvidingAllowed reports false. Disposing releases the cached pool entry.
 */
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Extensions;
using RecordingInterface;
using System;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    public class ActiveRecordingDataSourceDataProvider : IPWDataProvider, IPWDataNotifier, ISourceNamesProvider, IDisposable
    {
        DataProviderProperties _props;

        public ActiveRecordingDataSourceDataProvider(string dataSourceName, string groupName)
        {
            Name = dataSourceName;
            DataSourceName = dataSourceName;
            ID = BuildID(dataSourceName);
            GroupName = groupName;
            CreateProperties(ID);
        }

        private PoolEntryEx _poolEntry = null;

        private string BuildID(string dataSourceName)
        {
            if (string.IsNullOrEmpty(dataSourceName))
            {
                return dataSourceName;
            }
            string[] parts = dataSourceName.Split(new char[] { '.' });
            // Names with fewer than five dotted parts are used unchanged as the identifier.
            if (parts.Length < 5)
            {
                return dataSourceName;
            }
            // Parts before index 3 are skipped, and the group name GetID derives is discarded;
            // GroupName comes from the constructor argument.
            return GetID(parts, 3, out _);
        }

        internal static string GetID(string[] parts, int startIndex, out string groupName)
        {
            string id = string.Empty;
            groupName = string.Empty;
            // Joins the parts from startIndex up to, but not including, the last two with dots;
            // for five parts and startIndex 3 this loop adds nothing.
            for (int j = startIndex; j < parts.Length - 2; j++)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    id += ".";
                }
                id += parts[j];
            }
            // A single part is returned as is, and groupName stays empty.
            if (parts.Length == 1)
            {
                return parts[0];
            }
            string subsystem = parts[parts.Length - 2];
            string chName = parts[parts.Length - 1];
            // For A_side or B_side the side is appended to the group with an underscore and the
            // channel follows a dot: "a.b.c.d.A_side.U" gives id "d_A_side.U" and group "d".
            if (subsystem.Equals("A_side") || subsystem.Equals("B_side"))
            {
                groupName = id;
                if (!string.IsNullOrEmpty(id))
                {
                    id += "_";
                }
                id += subsystem;
                id += ".";
                id += chName;
            }
            else
            {
                // Otherwise the subsystem joins the group and the channel follows an underscore:
                // "a.b.c.d.e.f" gives group "d.e" and id "d.e_f".
                if (!string.IsNullOrEmpty(id))
                {
                    id += ".";
                }
                id += subsystem;
                groupName = id;
                id += "_";
                id += chName;
            }
            return id;
        }

        string IPWDataProvider.ID => ID;

        string IPWDataProvider.Name => Name;

        string IPWDataProvider.GroupName { get => GroupName; set => GroupName = value; }

        bool IPWDataProvider.Enabled => true;

        PWDataType IPWDataProvider.DataType
        {
            get
            {
                var dataSrc = GetDataSource();
                // Only cyclic incremental sources report TimeBased; anything else, including a
                // missing source, is Unknown.
                if (dataSrc != null && dataSrc.TimeInfo == DataSourceTimeInfo.Cyclic_Incremental)
                {
                    return PWDataType.TimeBased;
                }
                return PWDataType.Unknown;
            }
        }

        PWSignalType IPWDataProvider.SignalType => PWSignalType.Measured;

        Color IPWDataProvider.Color
        {
            get
            {
                var dataSrc = GetDataSource();
                if (dataSrc != null)
                {
                    dataSrc.GetPrimaryColor(out var color);
                    return color;
                }
                // Without a data source the color is Color.Empty.
                return Color.Empty;
            }
        }

        private IDataSrc GetDataSource()
        {
            // The lookup is cached once it succeeds; a null result is retried on the next call.
            if (_poolEntry == null)
            {
                _poolEntry = PoolEntryEx.GetPoolEntry(Name);
            }
            return _poolEntry?.DataSource;
        }

        string IPWDataProvider.Units
        {
            get
            {
                var dataSrc = GetDataSource();
                if (dataSrc != null)
                {
                    return dataSrc.YUnit;
                }
                return string.Empty;
            }
        }

        double IPWDataProvider.DisplayFrom => 0;

        double IPWDataProvider.DisplayTo => 0;

        PWSlicerRelevanceType IPWDataProvider.SlicerRelevance => PWSlicerRelevanceType.NotRelevant;

        event DataAddedEventHandler IPWDataNotifier.DataAdded
        {
            // Handlers are neither stored nor raised.
            add
            {
            }

            remove
            {
            }
        }

        void IPWDataProvider.GetData(double startTime, double endTime, out double[] values, out double[] times, out double[] triggerTimes)
        {
            // This overload hands back empty arrays, while the averaging overload below hands back
            // null arrays and a NaN step.
            values = new double[0];
            times = new double[0];
            triggerTimes = new double[0];
            return;
        }

        void IPWDataProvider.GetData(double startTime, double endTime, bool average, out double[] values, out double xStep, out double[] triggerTimes)
        {
            values = null;
            xStep = double.NaN;
            triggerTimes = null;
        }

        double IPWDataProvider.GetXStep(double startTime, double endTime)
        {
            return double.NaN;
        }

        void IPWDataNotifier.StartProviding()
        {
        }

        void IPWDataNotifier.StopProviding()
        {
        }

        string IPWDataProvider.NumberFormatting { get; set; }

        DataProviderProperties IPWDataProvider.Properties
        {
            get => _props;
            set => _props = value;
        }

        bool IPWDataNotifier.ProvidingAllowed => false;

        protected void CreateProperties(string id)
        {
            // Called from the constructor, so Properties starts as a new object keyed by the
            // derived ID until a caller replaces it.
            _props = new DataProviderProperties(id);
        }

        private string ID { get; set; }
        private string Name { get; set; }
        private string GroupName { get; set; }
        private string DataSourceName { get; set; }

        string ISourceNamesProvider.RealTimeFormulaSourceName => DataSourceName;

        string ISourceNamesProvider.DataSourceName => DataSourceName;

        #region IDisposable Support
        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Clearing the field keeps GetDataSource from handing out the disposed entry.
                    _poolEntry?.Dispose();
                    _poolEntry = null;
                }

                disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode oben in der Methode Dispose(bool disposing) ein.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
