/*
 * Reads the engine's settings XML into an XmlDocument from a stream, or from the engine settings
 * stored in a recording file. It turns that XML into DataTables with XPath queries, and draws the
 * chosen tables page by page in a print preview. Each read rebuilds the Tables menu and redraws,
 * and the column options and table checkboxes redraw too. The tables are rebuilt on every redraw,
 * so a change to an option takes effect at once. The table choices are kept by table name across
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Perception.Dialogs;
using Perception.EngineCommon.Settings;
using Perception.PNRF.Settings;

namespace Perception.Controls.Dialogs.PrintSettings
{
    /// <summary>
    /// Prints the settings of the acquisition (the engine's settings XML, from a stream, the active recording or a
    /// recording file the user picks) as tables in a print preview: which tables, and how their columns are written.
    /// </summary>
    public class PrintSettings : PrintPreview
    {
        private readonly ToolStripDropDownButton _tables = new ToolStripDropDownButton("Tables");
        private readonly ToolStripButton _removeEmptyColumns = new ToolStripButton("Remove empty columns") { CheckOnClick = true };
        private readonly ToolStripButton _rangeFromTo = new ToolStripButton("Range from/to") { CheckOnClick = true };
        /// <summary>
        /// Keyed by table name, so a choice survives a new read of a table with the same name, and
        /// Populate can restore earlier choices.
        /// </summary>
        private Dictionary<string, TableSelectionItem> _selectionItems = new Dictionary<string, TableSelectionItem>();
        /// <summary>
        /// Stays null when there was no stream or the XML could not be parsed, and both cases give
        /// empty Tables.
        /// </summary>
        private XmlDocument _settings;

        /// <summary>fromFile: the settings come from a recording file the user picks.</summary>
        public PrintSettings(bool fromFile) : base("Settings", null)
        {
            FromFile = fromFile;
            // The preview calls this for each page, and its result says whether another page
            // follows.
            DrawPage = DrawTables;
            ToolBar.Items.AddRange(new ToolStripItem[] { _tables, _removeEmptyColumns, _rangeFromTo });
            // The column options change how Tables builds its columns, so each click redraws.
            _removeEmptyColumns.Click += (s, e) => ShowPages();
            _rangeFromTo.Click += (s, e) => ShowPages();
        }

        public bool FromFile { get; private set; }

        public bool RemoveEmptyColumns
        {
            get { return _removeEmptyColumns.Checked; }
            set { _removeEmptyColumns.Checked = value; }
        }

        /// <summary>Ranges as from/to instead of span/offset.</summary>
        public bool UseRangeFromToInsteadOfSpanOffset
        {
            get { return _rangeFromTo.Checked; }
            set { _rangeFromTo.Checked = value; }
        }

        public bool UseTUPerVolt { get; set; }
        public bool UseClockPulsesPerUnit { get; set; }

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
            // A null argument becomes an empty dictionary, so later lookups and inserts do not
            // fail.
            _selectionItems = selectionItems ?? new Dictionary<string, TableSelectionItem>();
        }

        /// <summary>Asks for the recording when the settings come from a file; none chosen closes the dialog.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!FromFile)
                return;
            using (var dialog = new OpenFileDialog { Filter = "Recordings (*.pNRF)|*.pNRF|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    LoadRecording(dialog.FileName);
                else
                    Close();
            }
        }

        /// <summary>Reads the engine settings the recording holds.</summary>
        public void LoadRecording(string fileName)
        {
            // Uses the first engine settings entry of the recording, and none gives a null stream.
            ISettingsInfo engineSettings = new PNRFSettingsProvider(fileName).Settings.FirstOrDefault(s => s.SettingsType == SettingsInfoType.Engine);
            // A using block accepts a null resource, so a recording without engine settings still
            // reaches Read, which shows 'No settings read.'.
            using (Stream stream = engineSettings == null ? null : PNRFSettingsProvider.StreamFromSettings(engineSettings))
                Read("Settings of " + Path.GetFileName(fileName), stream);
        }

        /// <summary>Reads the engine settings from the stream (the active settings).</summary>
        public void SetStream(Stream stream)
        {
            Read("Active settings", stream);
        }

        /// <summary>Reads the settings on the caller's thread (its stream goes when it returns) and shows them on the dialog's.</summary>
        private void Read(string documentName, Stream stream)
        {
            // The document is loaded here, before marshalling, so the stream is fully read while
            // the caller still owns it.
            var settings = stream == null ? null : new XmlDocument();
            try
            {
                settings?.Load(stream);
            }
            catch (XmlException)
            {
                // Malformed XML is treated like missing settings, and other exceptions from Load
                // still propagate.
                settings = null;
            }
            Action show = () =>
            {
                DocumentName = documentName;
                _settings = settings;
                ShowTableChoice();
                ShowPages();
            };
            // Invoke is synchronous, so Read returns only after the menu and pages are updated on
            // the dialog's thread.
            if (InvokeRequired)
                Invoke(show);
            else
                show();
        }

        /// <summary>The tables of the settings: the system's own values, its mainframes, recorders and their channels.</summary>
        public List<DataTable> Tables
        {
            get
            {
                if (_settings == null)
                    return new List<DataTable>();
                // Each channel row gets the name of the recorder it sits under, found through the
                // ancestor axis.
                const string recorder = "Recorder=ancestor::Recorder/RecorderSettings/RecorderCommonSettings/Name";
                // From/to is computed from offset and span: Offset 2 and Span 10 give from 2 - 5 =
                // -3 and to 2 + 5 = 7.
                string[] range = UseRangeFromToInsteadOfSpanOffset
                    ? new[] { "Range from=ModeSpecific/Range/Offset - ModeSpecific/Range/Span div 2", "Range to=ModeSpecific/Range/Offset + ModeSpecific/Range/Span div 2" }
                    : new[] { "Span=ModeSpecific/Range/Span", "Offset=ModeSpecific/Range/Offset" };
                // Analog and timer/counter channels share the same six columns: Recorder, Name,
                // Physical name, the two range columns, and Units.
                string[] channel = new[] { recorder, "Name=Common/Name", "Physical name=ChannelInfoSettings/PhysicalName" }.Concat(range).Concat(new[] { "Units=ModeSpecific/Range/Units" }).ToArray();
                return new List<DataTable>
                {
                    Table("Acquisition system", "/*/*[not(*) and text()]", "Setting=name()", "Value=."),
                    Table("Mainframes", "//MainFrames/MainFrame", "Name=Name", "Type=Type"),
                    Table("Recorders", "//Recorders/Recorder", "Group=../../Name", "Mainframe=MainframeData/Name", "Name=RecorderSettings/RecorderCommonSettings/Name",
                        "Physical name=RecorderSettings/RecorderInfoSettings/PhysicalName", "Type=RecorderSettings/RecorderInfoSettings/Type"),
                    Table("Analog channels", "//Recorder/Channels/Channel", channel),
                    Table("Timer/counter channels", "//Recorder/TimerCounterChannels/Channel", channel),
                    Table("Event bits", "//EventBits/*", recorder, "Channel=../../Common/Name", "Name=Common/Name", "Physical name=ChannelInfoSettings/PhysicalName"),
                };
            }
        }

        /// <summary>A table of the items the path finds; each column is "header=XPath of its value in the item".</summary>
        private DataTable Table(string name, string items, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (string column in columns)
                table.Columns.Add(column.Substring(0, column.IndexOf('=')));
            foreach (XmlNode item in _settings.SelectNodes(items))
                table.Rows.Add(columns.Select(c => item.CreateNavigator().Evaluate("string(" + c.Substring(c.IndexOf('=') + 1) + ")")).ToArray());
            if (RemoveEmptyColumns)
            {
                // The columns are copied to an array first so that removing them does not change
                // the collection being looped over. A table with no rows loses every column, since
                // All is true on no rows.
                foreach (DataColumn column in table.Columns.Cast<DataColumn>().ToArray())
                    if (table.Rows.Cast<DataRow>().All(row => string.IsNullOrEmpty((string)row[column])))
                        table.Columns.Remove(column);
            }
            return table;
        }

        /// <summary>Offers each table of the settings for printing, chosen as last time (a new one is chosen).</summary>
        private void ShowTableChoice()
        {
            // The menu is rebuilt for each read. A table seen before keeps its earlier choice, and
            // a new one starts selected.
            _tables.DropDownItems.Clear();
            foreach (DataTable table in Tables)
            {
                if (!_selectionItems.ContainsKey(table.TableName))
                    _selectionItems[table.TableName] = new TableSelectionItem(table.TableName, true);
                TableSelectionItem selection = _selectionItems[table.TableName];
                var item = new ToolStripMenuItem(table.TableName) { CheckOnClick = true, Checked = selection.Selected };
                // The handler writes to the shared TableSelectionItem, so the choice persists in
                // _selectionItems and the next DrawTables sees it.
                item.Click += (s, e) =>
                {
                    selection.Selected = item.Checked;
                    ShowPages();
                };
                _tables.DropDownItems.Add(item);
            }
        }

        /// <summary>The chosen tables one below the other, each its name over a grid of its header and rows, across pages.</summary>
        private bool DrawTables(Graphics graphics, Rectangle bounds, int page)
        {
            // Item1 tells whether the line is a grid row, either the header or data, or a plain
            // full-width line, either the title or a blank.
            var lines = new List<Tuple<bool, string[]>>();
            // Tables with no rows are skipped, so they print neither a title nor a header.
            foreach (DataTable table in Tables.Where(t => _selectionItems[t.TableName].Selected && t.Rows.Count > 0))
            {
                lines.Add(Tuple.Create(false, new[] { table.TableName }));
                lines.Add(Tuple.Create(true, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()));
                lines.AddRange(table.Rows.Cast<DataRow>().Select(row => Tuple.Create(true, row.ItemArray.Cast<string>().ToArray())));
                // The empty line leaves one blank row between tables.
                lines.Add(Tuple.Create(false, new string[0]));
            }
            // With nothing to print, one message line is drawn. The message shows whether no
            // settings were read or none were chosen or filled.
            if (lines.Count == 0)
                lines.Add(Tuple.Create(false, new[] { _settings == null ? "No settings read." : "No settings to print." }));
            float height = Font.GetHeight(graphics) * 1.5f;
            int perPage = Math.Max(1, (int)(bounds.Height / height));
            using (var format = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            {
                for (int i = page * perPage; i < Math.Min(lines.Count, (page + 1) * perPage); i++)
                {
                    string[] cells = lines[i].Item2;
                    // A grid row splits the width evenly among its cells, and a title takes the
                    // full width.
                    float width = lines[i].Item1 ? bounds.Width / (float)cells.Length : bounds.Width;
                    for (int c = 0; c < cells.Length; c++)
                    {
                        // The row position is counted from this page's first line, so each page
                        // starts at the top of the bounds.
                        var cell = new RectangleF(bounds.Left + c * width, bounds.Top + (i - page * perPage) * height, width, height);
                        if (lines[i].Item1)
                            graphics.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
                        graphics.DrawString(cells[c], Font, Brushes.Black, cell, format);
                    }
                }
            }
            // For example, with 65 lines at 30 a page, pages 0 and 1 report more to come, and page
            // 2 (90 ≥ 65) is the last.
            return (page + 1) * perPage < lines.Count;
        }
    }
}
