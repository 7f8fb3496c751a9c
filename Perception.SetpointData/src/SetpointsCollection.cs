/*
 * Loads groups of setpoints from a CSV, XML or other file when constructed, exposes them as a live
 * read-only list, and writes them back out. The constructor reads the file with SetpointsReader,
 * chosen by extension, and re-parents each loaded group to this collection. Closing disposes and
 * clears the groups and then raises Closed. Removing the last group through Close(Setpoints)
 * closes the whole collection, and disposal closes it as well.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.SetpointData.Interfaces;

namespace Perception.SetpointData
{
    internal class SetpointsCollection : PropertyChanged, ISetpointsCollection
    {
        private ReadOnlyObservableCollection<ISetpoints> _readOnlySetpoints;
        private EventHandler _closed;
        protected readonly RangeObservableCollection<ISetpoints> _setpoints = new RangeObservableCollection<ISetpoints>();
        protected string _fileName = string.Empty;
        private readonly string _referenceName = string.Empty;

        public SetpointsCollection(string fileName, string referenceName, out bool loadSucceeded)
        {
            _fileName = fileName;
            _referenceName = referenceName;

            // The object is built even when loading fails. Groups from a partial read stay in the
            // list.
            loadSucceeded = LoadSetpoints(_fileName);
        }

        #region ISetpointsCollection members

        ReadOnlyObservableCollection<ISetpoints> ISetpointsCollection.Setpoints
        {
            get
            {
                // Created once on first access and then reused. It wraps _setpoints itself, so
                // later adds and removes show through it.
                if (_readOnlySetpoints == null)
                {
                    _readOnlySetpoints = new ReadOnlyObservableCollection<ISetpoints>(_setpoints);
                }

                return _readOnlySetpoints;
            }
        }

        string ISetpointsCollection.FileName => _fileName;

        string ISetpointsCollection.ReferenceName => _referenceName;

        void ISetpointsCollection.Close()
        {
            Cleanup();

            // Cleanup runs before the handlers are called, so subscribers already see an empty
            // collection.
            _closed?.Invoke(this, EventArgs.Empty);
        }

        bool ISetpointsCollection.SaveToFile(string fileName)
        {
            try
            {
                // With more than one group, CSV and XML targets get the group name added per
                // group. For example, "run.csv" with groups A and B becomes "run_A.csv" and
                // "run_B.csv". A single group keeps "run.csv". Other extensions are passed through
                // unchanged.
                bool multipleSetpoints = _setpoints.Count > 1;
                bool failed = false;
                foreach (ISetpoints setpoint in _setpoints)
                {
                    // if it is a CSV or XML file and the collection includes multiple setpoints, need to mangle the file name to include the setpoint's name
                    string correctedFileName = fileName;
                    if (Path.GetExtension(fileName)?.ToUpper() == ".CSV")
                    {
                        correctedFileName = (multipleSetpoints) ? UpdateFileName(fileName, setpoint.Name) : fileName;
                    }
                    else if (Path.GetExtension(fileName)?.ToUpper() == ".XML")
                    {
                        correctedFileName = (multipleSetpoints) ? UpdateFileName(fileName, setpoint.Name) : fileName;
                    }

                    // A file that already exists and has content is left untouched and is not
                    // counted as a failure.
                    if (!File.Exists(correctedFileName) || new FileInfo(correctedFileName).Length == 0)
                    {
                        // The flags are OR-ed together, so one failing group makes the result
                        // false while the remaining groups are still written.
                        failed |= !setpoint.SaveToFile(correctedFileName);
                    }
                }

                return !failed;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);

                return false;
            }
        }


        /// <summary>
        /// For example, "C:\data\run.xml" with suffix "B" gives "C:\data\run_B.xml". The suffix is
        /// inserted exactly as given.
        /// </summary>
        internal static string UpdateFileName(string fileName, string suffix)
        {
            string ext = Path.GetExtension(fileName);
            string singleSetpointFileName = Path.GetFileNameWithoutExtension(fileName);
            string path = Path.GetDirectoryName(fileName);
            return Path.Combine(path, singleSetpointFileName + "_" + suffix + ext);
        }

        event EventHandler ISetpointsCollection.Closed
        {
            add => _closed += value;
            remove => _closed -= value;
        }

        /// <summary>
        /// "Active" is compared case-sensitively, while the extension is upper-cased first.
        /// </summary>
        bool ISetpointsCollection.AllowMultipleCollections =>
            _referenceName == "Active" || Path.GetExtension(_fileName).ToUpper() == ".PNRF";
        #endregion

        internal void AddSetpoints(ISetpoints setpoints)
        {
            // Groups already parented here are added as they are. Others are wrapped in a new
            // writable or plain group with this collection as parent, depending on whether the
            // source implements IWritableSetpoints.
            if (ReferenceEquals(setpoints.Parent, this)) // already a child
            {
                _setpoints.Add(setpoints);
            }
            else if (setpoints is IWritableSetpoints)
            {
                _setpoints.Add(new WritableSetpoints(this, setpoints));
            }
            else
            {
                _setpoints.Add(new Setpoints(this, setpoints));
            }
        }

        /// <inheritdoc />
        protected override void DisposeInternal(bool disposing)
        {
            (this as ISetpointsCollection)?.Close();

            // Close runs first, so Closed is raised before the base disposal.
            base.DisposeInternal(disposing);
        }

        private bool LoadSetpoints(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            try
            {
                bool result = false;
                List<ISetpoints> setpointsList = null;

                // The extension match ignores case. Anything other than CSV or XML, including no
                // extension, goes to the NSS reader.
                if (Path.GetExtension(fileName)?.ToUpper() == ".CSV")
                {
                    result = SetpointsReader.ReadCSVFile(fileName, out setpointsList);
                }
                else if (Path.GetExtension(fileName)?.ToUpper() == ".XML")
                {
                    result = SetpointsReader.ReadXMLFile(fileName, out setpointsList);
                }
                else
                {
                    result = SetpointsReader.ReadNSSFile(fileName, out setpointsList);
                }


                // A null list returns false whatever the reader reported. A non-null list is added
                // even when the reader returned false.
                if (setpointsList == null)
                {
                    return false;
                }

                foreach (ISetpoints x in setpointsList)
                {
                    AddSetpoints(x);
                }

                return result;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                return false;
            }
        }

        private void Cleanup()
        {
            _setpoints?.Dispose();
            _setpoints?.Clear();
        }

        protected ISetpoints GetSetpoints(string name)
        {
            // Searches in order using exact, case-sensitive comparison, and the first match wins.
            // An unknown name appends a new empty group with no start time, so this never returns
            // null.
            foreach (ISetpoints cycle in _setpoints)
            {
                if (string.Equals(cycle.Name, name))
                {
                    return cycle;
                }
            }

            ISetpoints newCycle = CreateSetpoints(name, null, new List<Setpoint>());
            _setpoints.Add(newCycle);

            return newCycle;
        }

        /// <summary>
        /// Virtual so that derived collections can supply their own group type for GetSetpoints.
        /// </summary>
        protected virtual ISetpoints CreateSetpoints(string name, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            return new Setpoints(this, name, startTimeUtc, setpoints);
        }

        internal void Close(Setpoints setpoints)
        {
            // The group is removed before it is disposed. When the count reaches zero, the whole
            // collection closes, which runs Cleanup and raises Closed.
            _setpoints.Remove(setpoints);

            setpoints?.Dispose();

            // Close the setpoint collection if all the setpoints have been closed.
            if (_setpoints.Count == 0)
            {
                (this as ISetpointsCollection)?.Close();
            }
        }
    }
}
