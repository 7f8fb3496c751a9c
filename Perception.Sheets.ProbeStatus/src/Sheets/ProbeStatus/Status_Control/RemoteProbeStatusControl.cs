/*
 * Fills a read-only grid with one row per channel of every recorder in a linked CtrlGroup and one
 * column per reading, and refreshes it once a second from a timer that runs only while a group is
 * linked. Each cell value is fetched from the shared DataManager pool by a name built from the
 * mainframe, recorder and channel physical names plus the column's pool name. The value is then
 * shown as text, as a temperature converted from °C, or as an optical power in mW or dBm. Changing
 * a unit rewrites the header texts and refreshes at once. The advanced setting shows or hides the
 * SFP columns, and header cells are drawn by hand with their icon and text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DataSrcManager;
using Perception.ILO.Engine;
using Perception.Sheets.ProbeStatus.Properties;

namespace Perception.Sheets.ProbeStatus.Status_Control
{
    /// <summary>
    /// The grid of the probes of the linked group: a row per channel (recorder and channel in the row header), a
    /// column per reading. The readings are the hardware entries of the data pool
    /// "Hardware.&lt;mainframe&gt;.&lt;recorder&gt;.&lt;channel&gt;.&lt;reading&gt;" (temperature in °C, optical power in mW),
    /// shown in the units chosen. The advanced settings add the columns of the optical (SFP) link. The column headers
    /// show an image, a text or both.
    /// </summary>
    internal class RemoteProbeStatusControl : UserControl
    {
        /// <summary>The height of the column header text.</summary>
        internal const float ColumnHeaderTextHeight_Image = 18f;

        /// <summary>The height of the column header image.</summary>
        internal const float IconHeight_Image = 24f;

        /// <summary>
        /// A single DataManager shared by every instance; ReadPool uses it for all lookups.
        /// </summary>
        private static readonly DataManager s_DataManager = new DataManagerClass();

        internal DataGridView dataGridView;
        /// <summary>
        /// These two flags, not m_HeaderType, decide what DataGridView_CellPainting draws in each
        /// header cell.
        /// </summary>
        internal bool m_showImage = true;
        internal bool m_showText = true;

        /// <summary>
        /// Ticks every 1000 ms; it is enabled and disabled only by SetLinkedGroup.
        /// </summary>
        private readonly Timer m_UpdateTimer = new Timer { Interval = 1000 };
        /// <summary>
        /// Both this list and the grid's columns are filled in the same loop, so an index into
        /// m_Columns is also the grid column index. ForceUpdate and the header painting rely on
        /// that.
        /// </summary>
        private readonly List<Column> m_Columns = new List<Column>();
        private CtrlGroup m_LinkedGroup;
        private ShowHeader m_HeaderType = ShowHeader.Both;
        private ShowSettings m_SettingsType = ShowSettings.Basic;
        private TemperatureUnit m_TemperatureUnit = TemperatureUnit.Celsius;
        private OpticalPowerUnit m_OpticalPowerUnit = OpticalPowerUnit.dBm;

        public RemoteProbeStatusControl()
        {
            // The header height is 18 + 24 = 42 pixels, which leaves room for the icon above one
            // line of text. Resizing is disabled so that this height stays fixed.
            dataGridView = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersWidth = 160,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                ColumnHeadersHeight = (int)(ColumnHeaderTextHeight_Image + IconHeight_Image),
            };
            dataGridView.CellPainting += DataGridView_CellPainting;
            Controls.Add(dataGridView);

            // The two SFP columns are the only ones with the advanced flag set.
            m_Columns.Add(new Column("SerialNumber", Resources.IDS_CH_SERIAL_HEADER, Resources.Probe_serialNo_24x24, false, Reading.Text));
            m_Columns.Add(new Column("Temperature", Resources.IDS_CH_TEMP_HEADER, Resources.Probe_temperature_24x24, false, Reading.Temperature));
            m_Columns.Add(new Column("LinkStatus", Resources.IDS_CH_LINK_STAT_HEADER, Resources.Channel_status_24x24, false, Reading.Text));
            m_Columns.Add(new Column("PowerStatus", Resources.IDS_CH_POWER_STAT_HEADER, Resources.Probe_power_24x24, false, Reading.Text));
            m_Columns.Add(new Column("SFP.RxPower", Resources.IDS_REC_SFP_RXPOWER_HEADER, Resources.ProbeSFP_power_24x24, true, Reading.OpticalPower));
            m_Columns.Add(new Column("SFP.TxPower", Resources.IDS_REC_SFP_TXPOWER_HEADER, Resources.ProbeSFP_power_24x24, true, Reading.OpticalPower));
            // Advanced columns start hidden because m_SettingsType starts as Basic.
            foreach (Column column in m_Columns)
            {
                column.GridColumn.Visible = !column.Advanced;
                dataGridView.Columns.Add(column.GridColumn);
            }
            // Adds the unit suffixes to the temperature and power headers before the grid is first
            // shown.
            UpdateHeaderTexts();

            m_UpdateTimer.Tick += (sender, e) => ForceUpdate();
        }

        /// <summary>Raised when the header shown changes (image, text or both).</summary>
        internal event Action<ShowHeader> HeaderChanged;

        /// <summary>Raised when the settings shown change (basic or advanced).</summary>
        internal event Action<ShowSettings> SettingsChanged;

        internal ShowHeader HeaderType
        {
            get { return m_HeaderType; }
            set
            {
                // Returns early for an unchanged value, so HeaderChanged fires only on a real
                // change.
                if (m_HeaderType == value)
                    return;
                m_HeaderType = value;
                dataGridView.Invalidate();
                HeaderChanged?.Invoke(value);
            }
        }

        internal ShowSettings SettingsType
        {
            get { return m_SettingsType; }
            // Delegates to ShowAdvancedStatusItems, which applies the column visibility and raises
            // SettingsChanged only when the value differs.
            set { ShowAdvancedStatusItems(value == ShowSettings.Advanced); }
        }

        /// <summary>Shows the probes of the group (its recorders' channels) and keeps them up to date.</summary>
        internal void SetLinkedGroup(CtrlGroup group)
        {
            m_LinkedGroup = group;
            // Refreshes at once instead of waiting for the first tick. A null group yields zero
            // rows and clears the grid.
            ForceUpdate();
            m_UpdateTimer.Enabled = group != null;
        }

        internal void SetTemperatureUnit(TemperatureUnit unit)
        {
            m_TemperatureUnit = unit;
            UpdateHeaderTexts();
            ForceUpdate();
        }

        internal void SetOpticalPowerUnit(OpticalPowerUnit unit)
        {
            m_OpticalPowerUnit = unit;
            UpdateHeaderTexts();
            ForceUpdate();
        }

        /// <summary>Shows or hides the columns of the advanced settings.</summary>
        internal void ShowAdvancedStatusItems(bool advanced)
        {
            // Visibility is applied before the early return below, so it is reapplied even when
            // the setting is unchanged.
            foreach (Column column in m_Columns)
                if (column.Advanced)
                    column.GridColumn.Visible = advanced;
            ShowSettings settings = advanced ? ShowSettings.Advanced : ShowSettings.Basic;
            if (m_SettingsType == settings)
                return;
            m_SettingsType = settings;
            SettingsChanged?.Invoke(settings);
        }

        /// <summary>Reads the probes of the linked group again and shows their readings.</summary>
        internal void ForceUpdate()
        {
            var rows = new List<CtrlChannel>();
            if (m_LinkedGroup != null)
                for (int r = 1; r <= m_LinkedGroup.Recorders.Count; r++)
                {
                    CtrlRecorder recorder = m_LinkedGroup.Recorders[r];
                    for (int c = 1; c <= recorder.Channels.Count; c++)
                        rows.Add(recorder.Channels[c]);
                }

            // When the row count is unchanged, existing rows are overwritten in place; otherwise
            // all rows are cleared and added again. The guard avoids calling Rows.Add with a count
            // of zero, which DataGridView rejects.
            if (dataGridView.Rows.Count != rows.Count)
            {
                dataGridView.Rows.Clear();
                if (rows.Count > 0)
                    dataGridView.Rows.Add(rows.Count);
            }
            for (int i = 0; i < rows.Count; i++)
            {
                CtrlChannel channel = rows[i];
                DataGridViewRow row = dataGridView.Rows[i];
                row.HeaderCell.Value = channel.Recorder.Name + " / " + channel.Name;
                // For example, mainframe "MF", recorder "R1" and channel "C3" give
                // "Hardware.MF.R1.C3"; the temperature cell then reads
                // "Hardware.MF.R1.C3.Temperature".
                string prefix = "Hardware." + channel.Recorder.MainFrame.PhysicalName + "." + channel.Recorder.PhysicalName + "." + channel.PhysicalName;
                for (int c = 0; c < m_Columns.Count; c++)
                    row.Cells[c].Value = FormatReading(m_Columns[c].Reading, ReadPool(prefix + "." + m_Columns[c].PoolName));
            }
        }

        private static object ReadPool(string name)
        {
            // The name is normalized by MakeValidName before the lookup. A missing entry gives
            // null, which FormatReading shows as an empty cell.
            s_DataManager.MakeValidName(ref name, DataManagerValidateName.Normal);
            if (!s_DataManager.PoolEntries.EntryExists(name))
                return null;
            PoolEntry entry = s_DataManager.PoolEntries[name];
            // A null entry or a null data source also gives null rather than an exception.
            return entry == null || entry.DataSource == null ? null : entry.DataSource.Value;
        }

        private string FormatReading(Reading reading, object value)
        {
            if (value == null)
                return string.Empty;
            if (reading == Reading.Text)
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            // Numbers are read with the invariant culture and formatted later with the current
            // culture.
            double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (reading == Reading.Temperature)
                number = ConvertTemperature(number, m_TemperatureUnit);
            else if (m_OpticalPowerUnit == OpticalPowerUnit.dBm)
            {
                // dBm is 10·log10(mW). For example, 1 mW gives 0.0 dBm and 0.5 mW gives about -3.0
                // dBm. Zero or negative power has no logarithm, so the "no fiber" text is shown
                // instead.
                if (number <= 0)
                    return Resources.IDS_NO_FIBER_CONNECTED;
                number = 10.0 * Math.Log10(number);
            }
            // Temperatures and powers are always shown with one decimal place.
            return number.ToString("0.0", CultureInfo.CurrentCulture);
        }

        /// <summary>A temperature in °C in the unit.</summary>
        internal static double ConvertTemperature(double celsius, TemperatureUnit unit)
        {
            switch (unit)
            {
                case TemperatureUnit.Fahrenheit:
                    // For example, 25 °C gives 77.0 °F, and in Kelvin it gives 298.15 K.
                    return celsius * 9.0 / 5.0 + 32.0;
                case TemperatureUnit.Kelvin:
                    return celsius + 273.15;
                // Celsius, and any other unit value, passes the number through unchanged.
                default:
                    return celsius;
            }
        }

        private void UpdateHeaderTexts()
        {
            // Any unit other than Fahrenheit or Kelvin gets the Celsius text, and any power unit
            // other than mW gets the dBm text.
            string temperatureUnit = m_TemperatureUnit == TemperatureUnit.Fahrenheit ? Resources.IDS_TEMPERATURE_UNIT_FAHRENHEIT
                : m_TemperatureUnit == TemperatureUnit.Kelvin ? Resources.IDS_TEMPERATURE_UNIT_KELVIN : Resources.IDS_TEMPERATURE_UNIT_CELCIUS;
            string powerUnit = m_OpticalPowerUnit == OpticalPowerUnit.mW ? Resources.IDS_OPTICALPOWERUNIT_MW : Resources.IDS_OPTICALPOWERUNIT_DBM;
            // Temperature and power headers become the column text followed by the unit in square
            // brackets; text readings keep the plain column text.
            foreach (Column column in m_Columns)
                column.GridColumn.HeaderText = column.Reading == Reading.Temperature ? column.Text + " [" + temperatureUnit + "]"
                    : column.Reading == Reading.OpticalPower ? column.Text + " [" + powerUnit + "]" : column.Text;
        }

        /// <summary>Column headers show the image above the text, either alone, as the header type asks.</summary>
        private void DataGridView_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only column header cells are painted here (row -1, column 0 or more). The top-left
            // corner cell has column -1, and data cells keep their default painting.
            if (e.RowIndex != -1 || e.ColumnIndex < 0)
                return;
            e.PaintBackground(e.CellBounds, false);
            // Uses the grid column index directly as the index into m_Columns.
            Column column = m_Columns[e.ColumnIndex];
            int top = e.CellBounds.Top + 2;
            if (m_showImage && column.Image != null)
            {
                // The icon is a 24 − 4 = 20 pixel square, centred horizontally and 2 pixels below
                // the top. The text starts 24 pixels lower.
                int size = (int)IconHeight_Image - 4;
                e.Graphics.DrawImage(column.Image, new Rectangle(e.CellBounds.Left + (e.CellBounds.Width - size) / 2, top, size, size));
                top += (int)IconHeight_Image;
            }
            if (m_showText)
            {
                var textBounds = new Rectangle(e.CellBounds.Left + 2, top, e.CellBounds.Width - 4, e.CellBounds.Bottom - top);
                // The text wraps by word inside whatever height is left below the icon, or below
                // the 2 pixel margin when no icon is drawn.
                TextRenderer.DrawText(e.Graphics, column.GridColumn.HeaderText, e.CellStyle.Font, textBounds, e.CellStyle.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.WordBreak);
            }
            // Setting Handled stops the grid from drawing its own header text over the custom
            // drawing.
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_UpdateTimer.Dispose();
            base.Dispose(disposing);
        }

        private enum Reading
        {
            Text,
            Temperature,
            OpticalPower,
        }

        /// <summary>
        /// Ties a pool reading name to its header text, icon, advanced flag, reading kind and grid
        /// column.
        /// </summary>
        private class Column
        {
            public Column(string poolName, string text, Image image, bool advanced, Reading reading)
            {
                PoolName = poolName;
                Text = text;
                Image = image;
                Advanced = advanced;
                Reading = reading;
                // The grid column is named after the pool name, and sorting is disabled so rows
                // stay in recorder and channel order.
                GridColumn = new DataGridViewTextBoxColumn { Name = poolName, SortMode = DataGridViewColumnSortMode.NotSortable, Width = 110 };
            }

            public string PoolName { get; private set; }
            public string Text { get; private set; }
            public Image Image { get; private set; }
            public bool Advanced { get; private set; }
            public Reading Reading { get; private set; }
            public DataGridViewTextBoxColumn GridColumn { get; private set; }
        }
    }
}
