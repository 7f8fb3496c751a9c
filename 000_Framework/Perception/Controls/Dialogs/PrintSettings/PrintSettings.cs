using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Perception.EngineCommon.Settings;

namespace Perception.Controls.Dialogs.PrintSettings
{
    /// <summary>
    /// Prints the settings of the acquisition (from a stream, the active recording or a settings file): which
    /// tables, and how their columns are written.
    /// </summary>
    public class PrintSettings : Perception.Dialogs.SimpleDialog
    {
        private Dictionary<string, TableSelectionItem> _selectionItems = new Dictionary<string, TableSelectionItem>();

        /// <summary>fromFile: the settings come from a file the user picks.</summary>
        public PrintSettings(bool fromFile) : base("Print settings", "Settings to print: none loaded.")
        {
            FromFile = fromFile;
        }

        public bool FromFile { get; private set; }
        public bool RemoveEmptyColumns { get; set; }
        public bool UseRangeFromToInsteadOfSpanOffset { get; set; }
        public bool UseTUPerVolt { get; set; }
        public bool UseClockPulsesPerUnit { get; set; }
        public string SettingsSource { get; private set; }

        public Dictionary<string, TableSelectionItem> SelectionItems
        {
            get { return _selectionItems; }
        }

        public void Initialize(bool removeEmptyColumns, bool useRangeFromTo, bool useTUPerVolt, bool useClockPulsesPerUnit)
        {
            RemoveEmptyColumns = removeEmptyColumns;
            UseRangeFromToInsteadOfSpanOffset = useRangeFromTo;
            UseTUPerVolt = useTUPerVolt;
            UseClockPulsesPerUnit = useClockPulsesPerUnit;
        }

        public void Populate(Dictionary<string, TableSelectionItem> selectionItems)
        {
            _selectionItems = selectionItems ?? new Dictionary<string, TableSelectionItem>();
        }

        public void LoadRecording(string fileName)
        {
            SettingsSource = fileName;
            Message = "Settings of the recording " + Path.GetFileName(fileName);
        }

        public void SetStream(Stream stream)
        {
            SettingsSource = "active settings";
            Message = "Active settings (" + stream.Length + " bytes)";
        }
    }
}
