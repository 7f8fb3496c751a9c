/*
 * Writes setpoints to a CSV file as a table whose first column is the trigger time and whose other
 * columns are named values. The column set is fixed by the values of the first setpoint in the
 * first non-empty batch, which is also when the writer is created and the header row is written.
 * Later rows look up each column by name and write NaN where a setpoint lacks that value.
 * SaveToFile writes a collection's valid setpoints on the calling thread in one call and turns any
 * exception into false.
 */
using Perception.Common;
using Perception.Core.Diagnostics;
using Perception.SetpointData.Interfaces;
using Perception.SetpointData.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Perception.SetpointData
{
    public class SetpointCSVFileWriter : SetpointFileWriter
    {
        /// <summary>
        /// Null until the first batch arrives; creating it also writes the header, so it only
        /// happens once per instance.
        /// </summary>
        private CSVWriter _writer = null;
        private List<string> _columnHeaders = null;
        /// <summary>
        /// Value names parallel to the headers; index 0 is the time column and is never looked up.
        /// </summary>
        private List<string> _columnNames = null;

        public SetpointCSVFileWriter(string fileName, string collectionName, DateTime? startTimeUtc) : base(fileName, collectionName, startTimeUtc)
        {
        }

        private void InitWriter(string fileName, IReadOnlyList<ISetpointSingleValue> values, bool clearFile = false)
        {
            CreateWriter(fileName, clearFile);
            AddHeader(values);
        }

        private void CreateWriter(string fileName, bool clearFile = false)
        {
            _writer = new CSVWriter();
            _writer.Create(fileName, clearFile);
        }

        private void AddHeader(IReadOnlyList<ISetpointSingleValue> values)
        {
            CreateColumns(values);
            DiagnosticsLogger.AssertWarning(_writer != null, "Writer shouldn't be null.");
            _writer?.WriteValues(_columnHeaders.ToArray());
        }

        private void CreateColumns(IReadOnlyList<ISetpointSingleValue> values)
        {
            _columnHeaders = new List<string>();
            _columnNames = new List<string>();
            _columnHeaders.Add(Resources.IDS_SETPOINT_TRIGGERTIME);
            _columnNames.Add(Resources.IDS_SETPOINT_TRIGGERTIME);
            foreach (var value in values)
            {
                // Null entries are skipped, so they get no column.
                if (value != null)
                {
                    _columnHeaders.Add(FormatColumnHeader(value));
                    _columnNames.Add(value.Name);
                }
            }
        }

        private string FormatColumnHeader(string name, string unit)
        {
            // Example: name Speed with unit km/h gives the header Speed (km/h).
            return $"{name} ({unit})";
        }

        private string FormatColumnHeader(ISetpointSingleValue setpointSingleValue)
        {
            return FormatColumnHeader(setpointSingleValue.Name, setpointSingleValue.Unit);
        }

        private void AddValues(ISetpoint setpoint)
        {
            List<double> valuesList = new List<double>(_columnHeaders.Count);
            valuesList.Add(setpoint.Time);
            // Starts at 1 because index 0 already holds the time. Example: columns Time, A, B and
            // a setpoint at t=2 holding only B=5 give the row 2, NaN, 5.
            for (int index = 1; index < _columnNames.Count; index++)
            {
                string columnName = _columnNames[index];
                // Names that were not in the first setpoint never get a column, so their values
                // are not written.
                ISetpointSingleValue setpointSingleValue = setpoint[columnName];
                if (setpointSingleValue == null)
                {
                    valuesList.Add(double.NaN);
                }
                else
                {
                    valuesList.Add(setpointSingleValue.Value);
                }
            }
            _writer?.WriteValues(valuesList.ToArray());
        }

        protected override void WriteSetpoints(string fileName, string collectionName, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            if (setpoints != null)
            {
                // An empty batch is ignored and leaves the writer unopened.
                if (setpoints.Count <= 0)
                {
                    return;
                }
            }
            if (_writer == null)
            {
                //add header
                InitWriter(fileName, setpoints[0].Values, false);
            }
            foreach (ISetpoint item in setpoints)
            {
                AddValues(item);
            }
        }

        internal static bool SaveToFile(string fileName, ISetpoints setpointsCollection)
        {
            if (string.IsNullOrEmpty(fileName) || setpointsCollection == null)
            {
                return false;
            }
            try
            {
                using (SetpointCSVFileWriter setpointCSVFileWriter = new SetpointCSVFileWriter(fileName, setpointsCollection.Name, setpointsCollection.StartTimeUtc))
                {
                    // Calls WriteSetpoints directly instead of going through the queued background
                    // path, so all rows are written on this thread before true is returned.
                    setpointCSVFileWriter.WriteSetpoints(fileName, setpointsCollection.Name, setpointsCollection.StartTimeUtc, setpointsCollection.ValidSetpoints);
                }
                return true;
            }
            catch (Exception exception)
            {
                DiagnosticsLogger.ReportException(exception);
                return false;
            }
        }
    }
}
