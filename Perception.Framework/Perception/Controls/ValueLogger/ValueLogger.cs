using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DataSrcManager;
using Perception.Common;
using Perception.Common.Office_Controllers;
using Perception.Dialogs;

namespace Perception.Controls.ValueLogger
{
    /// <summary>
    /// The log file of values, written as the setpoint log is: an XML LogFile of Log entries, each its Date_and_Time and
    /// the value (and unit, as Name_Units) of each chosen data-pool entry. Its settings are kept in the program's settings (ISettings).
    /// </summary>
    public class ValueLogger
    {
        private static readonly ValueLogger s_instance = new ValueLogger();

        public static ValueLogger Instance { get { return s_instance; } }

        private static ApplicationSettingsBase Settings { get { return ((ISettings)ProgramProvider.Program).Settings; } }

        /// <summary>The log file; ValueLog.xml in the documents folder until one is chosen.</summary>
        public string FileName
        {
            get
            {
                string file = (string)Settings["ValueLogFile"];
                return string.IsNullOrEmpty(file) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ValueLog.xml") : file;
            }
            set { Save("ValueLogFile", value); }
        }

        /// <summary>The data-pool entries whose value and unit each entry holds.</summary>
        public StringCollection PoolEntries
        {
            get { return (StringCollection)Settings["ValueLogEntries"] ?? new StringCollection(); }
            set { Save("ValueLogEntries", value); }
        }

        public bool AllowManualEntries
        {
            get { return (bool)Settings["ValueLogManualEntries"]; }
            set { Save("ValueLogManualEntries", value); }
        }

        /// <summary>Whether a new entry replaces the last one.</summary>
        public bool OverWriteEntry
        {
            get { return (bool)Settings["ValueLogOverwrite"]; }
            set { Save("ValueLogOverwrite", value); }
        }

        private static void Save(string name, object value)
        {
            Settings[name] = value;
            Settings.Save();
        }

        /// <summary>Adds an entry with the time and the chosen entries' values; a manual one only while they are allowed.</summary>
        public void Log(LogEntryType type, bool overwrite, IWin32Window owner)
        {
            if (type == LogEntryType.ManualEntry && !AllowManualEntries)
                return;
            lock (this)
            {
                string fileName = FileName;
                XmlDocument log = new XmlDocument();
                if (File.Exists(fileName))
                    log.Load(fileName);
                else
                    log.AppendChild(log.CreateElement("LogFile"));
                XmlNodeList entries = log.DocumentElement.SelectNodes("Log");
                if (overwrite && entries.Count > 0)
                    log.DocumentElement.RemoveChild(entries[entries.Count - 1]);

                XmlElement entry = log.CreateElement("Log");
                entry.AppendChild(log.CreateElement("Date_and_Time")).InnerText = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local);
                foreach (string name in PoolEntries)
                {
                    PoolEntry poolEntry = DataManagerWrapper.DataManager.PoolEntries[name];
                    string element = XmlConvert.EncodeName(name);
                    // An entry with a source (hardware readings, channels, formulas) has its value and unit there.
                    object value = poolEntry.DataSource != null ? poolEntry.DataSource.Value : poolEntry.Value;
                    string unit = poolEntry.DataSource != null ? poolEntry.DataSource.YUnit : poolEntry.Unit;
                    entry.AppendChild(log.CreateElement(element)).InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(unit))
                        entry.AppendChild(log.CreateElement(element + "_Units")).InnerText = unit;
                }
                log.DocumentElement.AppendChild(entry);
                log.Save(fileName);
            }
        }

        /// <summary>Empties the log file: a LogFile without entries.</summary>
        public void ClearLog()
        {
            lock (this)
            {
                XmlDocument log = new XmlDocument();
                log.AppendChild(log.CreateElement("LogFile"));
                log.Save(FileName);
            }
        }

        /// <summary>Opens the log file in the spreadsheet program; where that cannot be reached, the user is told.</summary>
        public bool ShowInExcel()
        {
            ExcelController excelController = new ExcelController();
            if (excelController.StartExcel(false) == null)
            {
                using (var dialog = new SimpleDialog("Open In Excel", "Microsoft Excel is not available. The log file is " + FileName))
                    dialog.ShowDialog();
                return false;
            }
            bool opened = excelController.OpenXMLFile(FileName) != null;
            excelController.StopExcel();
            return opened;
        }
    }
}
