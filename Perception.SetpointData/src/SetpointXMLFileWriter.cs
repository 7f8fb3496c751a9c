/*
 * Writes a setpoint collection to a plain XML file and can open or refresh that file in Excel.
 * WriteSetpoints loads the file or creates a new document through CreateLogFile, appends Log
 * entries through SetpointsWriter, and then saves. A save exception sets _saveFailed, which
 * SaveToFile checks. The workbook handle and path from the last ShowInExcel are kept, so a later
 * write to the same file refreshes that workbook instead of opening another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Perception.Core.Diagnostics;
using Perception.Common.Office_Controllers;
using Perception.SetpointData.Interfaces;
using Perception.Common;

namespace Perception.SetpointData
{
    public class SetpointXMLFileWriter : SetpointFileWriter
    {
        /// <summary>
        /// Workbook returned by ExcelController.OpenXMLFile, paired with _workBookFile; both are
        /// reset when a different file is written.
        /// </summary>
        object _workBook;
        string _workBookFile;
        bool _updateInExcel;
        /// <summary>
        /// Set when XmlDocument.Save throws and never cleared; SaveToFile reads it after writing.
        /// </summary>
        bool _saveFailed;

        public SetpointXMLFileWriter(string fileName, string collectionName, DateTime? startTimeUtc, bool updateInExcel = true) : base(fileName, collectionName, startTimeUtc)
        {
            _updateInExcel = updateInExcel;
        }

        private XmlDocument CreateLogFile(string fullPath, string collectionName, DateTime? startTimeUtc)
        {
            XmlDocument logFile = new XmlDocument();
            // An existing file is loaded so new Log entries follow the old ones; load errors are
            // only reported, and initialisation below still runs.
            if (File.Exists(fullPath))
            {
                try
                {
                    logFile.Load(fullPath);
                }
                catch (Exception exception)
                {
                    DiagnosticsLogger.ReportException(exception);
                }
            }
            else
            {
                string directory = Path.GetDirectoryName(fullPath);
                // A missing folder is created so Save can succeed; a failure here is swallowed and
                // shows up as a save exception that sets _saveFailed.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                {
                    try
                    {
                        Directory.CreateDirectory(directory);
                    }
                    catch { }
                }
            }

            // Adds the root element, header comments and an empty first Log only where the
            // document lacks them, so a loaded file keeps its header.
            SetpointsWriter.InitXMLDocument(logFile, collectionName, startTimeUtc);

            return logFile;
        }

        private void SaveXmlAndRefreshAndShowExcel(XmlDocument logFile, string fullName, bool updateInExcel)
        {
            if (logFile == null || string.IsNullOrEmpty(fullName)) return;

            try
            {
                if (logFile != null)
                {
                    logFile.Save(fullName);
                }
            }
            catch (Exception exception)
            {
                _saveFailed = true;
                DiagnosticsLogger.ReportException(exception);
            }

            if (updateInExcel)
            {
                // Forgets the cached workbook when this write targets another file, so the refresh
                // cannot update the wrong workbook.
                if (string.Compare(fullName, _workBookFile) != 0)
                {
                    _workBook = null;
                    _workBookFile = null;
                }

                // When refreshing the cached workbook does not succeed, the file is opened in
                // Excel again.
                if (!ExcelController.RefreshAllData(_workBook))
                {
                    ShowInExcel(fullName);
                }
            }
        }

        private void ShowInExcel(string fullName)
        {
            if (!File.Exists(fullName)) return;

            ExcelController excelController = new ExcelController();
            object o = excelController.StartExcel(false);
            // On a null result nothing is opened and nothing is cached.
            if (o == null)
            {
                excelController = null;
                return;
            }

            _workBook = excelController.OpenXMLFile(fullName);
            _workBookFile = fullName;

            excelController.StopExcel();

            excelController = null;
        }

        protected override void WriteSetpoints(string fileName, string collectionName, DateTime? startTimeUtc, IReadOnlyList<ISetpoint> setpoints)
        {
            XmlDocument document = CreateLogFile(fileName, collectionName, startTimeUtc);
            if (document == null) { return; }
            SetpointsWriter.WriteSetpoints(document, setpoints);
            SaveXmlAndRefreshAndShowExcel(document, fileName, _updateInExcel);
        }

        internal static bool SaveToFile(string fileName, ISetpoints setpointsCollection)
        {
            if (string.IsNullOrEmpty(fileName) || setpointsCollection == null) { return false; }

            try
            {
                // Passing false keeps this save away from Excel entirely; the using block disposes
                // the writer through the base class.
                using (var setpointsWriter = new SetpointXMLFileWriter(fileName, setpointsCollection.Name, setpointsCollection.StartTimeUtc, false))
                {
                    // ValidSetpoints is copied into a list, and _saveFailed is read before
                    // disposal to decide the result.
                    setpointsWriter.WriteSetpoints(fileName, setpointsCollection.Name, setpointsCollection.StartTimeUtc, new List<ISetpoint>(setpointsCollection.ValidSetpoints));
                    if (setpointsWriter._saveFailed) { return false; }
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
