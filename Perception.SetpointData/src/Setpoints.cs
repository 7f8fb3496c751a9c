/*
 * Represents a named, time-stamped collection of setpoints that can belong to a parent collection.
 * It exposes the setpoints read-only, can filter out invalid ones, lists the distinct value names
 * across all setpoints, and saves to a file whose format is chosen by the extension. With a parent
 * it registers a data source named from the parent's reference name and its own name, and renaming
 * the collection renames that data source. Without a parent no data source is created. Disposal
 * removes the data source before the base cleanup.
 */
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.SetpointData.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Perception.SetpointData
{
    internal class Setpoints : PropertyChanged, ISetpoints, ISetpointsValueNamesProvider
    {
        #region Fields

        /// <summary>
        /// Middle segment of the data source name, between the parent's reference name and this
        /// collection's name.
        /// </summary>
        private const string SETPOINTS = "SetpointCollections";
        private ReadOnlyObservableCollection<ISetpoint> _readOnlySetpoints;

        protected readonly SetpointsCollection _parent = null;
        private string _name;
        private SetpointsDatasource _dataSource = null;
        protected DateTime? _startTimeUtc;

        #endregion // Fields

        #region Constructors

        #region Public

        public Setpoints(string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints) : this(null, name, startTimeUtc, setpoints)
        {
        }

        #endregion // Public

        #region Internal

        /// <summary>
        /// Field initializers run before any constructor body, so this collection exists when
        /// SyncRange is called, even though it is declared after the first constructor.
        /// </summary>
        protected readonly RangeObservableCollection<ISetpoint> _setpoints = new RangeObservableCollection<ISetpoint>();


        public Setpoints(SetpointsCollection parent, string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            _parent = parent;
            // Set through the property before the data source exists, so the rename step inside
            // the setter finds no data source and does nothing.
            this.Name = name;
            this._startTimeUtc = startTimeUtc;
            _setpoints.SyncRange(setpoints);
            // Must follow the assignments of _parent and Name, because the data source name is
            // built from both.
            CreateDataSource();
        }

        public Setpoints(SetpointsCollection parent, ISetpoints setpoints)
        {
            _parent = parent;
            this.Name = setpoints.Name;
            this._startTimeUtc = setpoints.StartTimeUtc;
            _setpoints.SyncRange(setpoints.Setpoints);
            CreateDataSource();
        }

        #endregion // Internal

        #endregion // Constructors

        #region Interface Implementation

        #region ISetpoints
        string ISetpoints.Name => Name;

        DateTime? ISetpoints.StartTimeUtc => _startTimeUtc;

        ReadOnlyObservableCollection<ISetpoint> ISetpoints.Setpoints
        {
            get
            {
                // Created lazily and then cached; it wraps the live collection, so it reflects
                // later changes.
                if (_readOnlySetpoints == null)
                {
                    _readOnlySetpoints = new ReadOnlyObservableCollection<ISetpoint>(_setpoints);
                }
                return _readOnlySetpoints;
            }
        }

        ReadOnlyObservableCollection<ISetpoint> ISetpoints.ValidSetpoints
        {
            get
            {
                // Builds new collections on every call; the loop enumerates one copy while
                // removing from the other, so nothing is changed during its own enumeration.
                // Example: A valid, B invalid, C valid gives A, C.
                RangeObservableCollection<ISetpoint> originalSetpoints = new RangeObservableCollection<ISetpoint>(_setpoints);
                RangeObservableCollection<ISetpoint> filteredSetpoints = new RangeObservableCollection<ISetpoint>(_setpoints);
                foreach (var setpoint in originalSetpoints)
                {
                    if (!setpoint.IsValid)
                    {
                        filteredSetpoints.Remove(setpoint);
                    }
                }
                return new ReadOnlyObservableCollection<ISetpoint>(filteredSetpoints);
            }
        }

        ISetpointsCollection ISetpoints.Parent => _parent;

        string ISetpoints.Identifier
        {
            get
            {
                // Replaces every occurrence of SetpointsReader.serSetpoints in the name with fixed
                // text, then, when there is a parent, prefixes the parent's reference name and a
                // dot.
                string rID = this._name.Replace(SetpointsReader.serSetpoints, "ePowerSuite");
                if (_parent != null)
                {
                    rID = ((ISetpointsCollection)_parent).ReferenceName + "." + rID;
                }
                return rID;
            }
        }

        ISetpointsValueNamesProvider ISetpoints.ValueNamesProvider => this.ValueNamesProvider;

        IReadOnlyList<object> ISetpointsValueNamesProvider.Items
        {
            get
            {
                List<string> names = new List<string>();
                // Names are collected in first-seen order across all setpoints; duplicates are
                // dropped by a linear Contains, so the cost grows with the number of names times
                // the number of values.
                List<ISetpoint> originalSetpoints = new List<ISetpoint>(_setpoints);
                foreach (var originalSetpoint in originalSetpoints)
                {
                    List<ISetpointSingleValue> originalValues =
                        new List<ISetpointSingleValue>(originalSetpoint.Values);
                    foreach (var originalValue in originalValues)
                    {
                        if (!names.Contains(originalValue.Name))
                        {
                            names.Add(originalValue.Name);
                        }
                    }
                }
                return names;
            }
        }

        string ISetpoints.DataSourceName => CreateDataSourceName(this);

        bool ISetpoints.SaveToFile(string fileName)
        {
            try
            {
                // The extension is compared case-insensitively through ToUpper. Any other
                // extension, including none, goes to the NSS writer, and a null file name also
                // ends up there, where it yields false.
                if (System.IO.Path.GetExtension(fileName)?.ToUpper() == ".CSV")
                {
                    return SetpointCSVFileWriter.SaveToFile(fileName, this);
                }
                else if (System.IO.Path.GetExtension(fileName)?.ToUpper() == ".XML")
                {
                    return SetpointXMLFileWriter.SaveToFile(fileName, this);
                }
                else
                {
                    return SetpointNSSFileWriter.SaveToFile(fileName, this);
                }
            }
            catch (Exception exception)
            {
                Perception.Core.Diagnostics.DiagnosticsLogger.ReportException(exception);
                return false;
            }
        }

        void ISetpoints.Close()
        {
            // Without a parent, closing does nothing.
            _parent?.Close(this);
        }

        #endregion ISetpoints

        #endregion

        #region Private and Internal Members

        #region Private 

        private void CreateDataSource()
        {
            var dataSourceName = CreateDataSourceName(this);
            // An empty name means there is no parent, so a standalone collection never gets a data
            // source.
            if (string.IsNullOrEmpty(dataSourceName))
            {
                return;
            }
            _dataSource = new SetpointsDatasource(dataSourceName, _name);
        }

        private static string CreateDataSourceName(ISetpoints setpoints)
        {
            if (setpoints == null || setpoints.Parent == null)
            {
                return string.Empty;
            }

            string datasourceName = setpoints.Parent.ReferenceName;
            // Example: parent reference name P and collection name Run1 give
            // P.SetpointCollections.Run1.
            string setpointsAccessString = datasourceName + "." + SETPOINTS + "." + setpoints.Name;

            return setpointsAccessString;
        }

        private void RemoveDataSource()
        {
            // Disposed and then nulled, so a second call does nothing.
            _dataSource?.Dispose();
            _dataSource = null;
        }

        #endregion // Private

        #region Internal

        protected override void DisposeInternal(bool disposing)
        {
            // The data source is removed first, then the base cleanup runs.
            RemoveDataSource();
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Always returns this instance, and the setter ignores any assignment; derived classes can
        /// override both.
        /// </summary>
        internal virtual ISetpointsValueNamesProvider ValueNamesProvider
        {
            get => this;
            set
            {
            }
        }
        internal string Name
        {
            get => _name;
            set
            {
                if (String.Equals(_name, value))
                {
                    return;
                }

                _name = value;

                // The data source name depends on Name, so it is recomputed and the pooled data
                // source is renamed before observers are notified.
                var setpointName = CreateDataSourceName(this);
                _dataSource?.RenameInPool(setpointName, _name);

                base.NotifyPropertyChanged(nameof(Name));
                // Identifier is derived from the name, so it is announced as changed too.
                base.NotifyPropertyChanged(nameof(ISetpoints.Identifier));
            }
        }

        #endregion

        #endregion
    }
}
