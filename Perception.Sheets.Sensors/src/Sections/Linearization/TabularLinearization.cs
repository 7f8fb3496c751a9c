/*
 * Edits a sensor's tabular linearization in a two-column grid of electrical and technical values,
 * kept sorted by electrical value because this class is the IComparer passed to the grid's Sort.
 * Rows arrive through SetLinearizationSettings (from sensor data, from InitControl's default table
 * or from a CSV import), through AddRow (the plus button or a live measurement), and through cell
 * edits. Each path writes cells as unit-formatted text while the value-changed handler is
 * detached, and most then redraw the graph and raise the change through TabularValueChanged.
 * GetTabularArray flattens the grid into alternating pairs and divides electrical values by
 * ElectricalFactor for the sensor; SetLinearizationSettings multiplies them back for display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Sheets.Sensors.Properties;
using PerceptionCommon;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    /// <summary>
    /// Linearization by a table of electrical/technical value pairs, drawn as line segments or as a polynomial
    /// fitted through them. Rows are kept sorted by electrical value.
    /// </summary>
    internal class TabularLinearization : LinearizationBase, IComparer
    {
        protected DataGridView dgvTabular;
        protected DataGridViewTextBoxColumn dgvcElectrical;
        protected DataGridViewTextBoxColumn dgvcPhysical;
        protected Button btnMeasureNow;
        protected Button btnImport;
        protected Button btnAddRow;
        protected Button btnRemoveRow;
        protected CheckBox chkPolynomial;
        protected NumericUpDown nudPolynomial;

        public TabularLinearization() : this(null)
        {
        }

        public TabularLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            InitializeComponent();
            chkUseExcitation.Visible = false;
            lblLinearizationComment.Text = Resources.IDS_LIN_TABULAR_TEXT;
            lblLinearizationComment_Bold.Text = string.Empty;
            lblLinearizationComment.Visible = true;
            lblLinearizationComment_Bold.Visible = false;
        }

        /// <summary>The table as [e1, t1, e2, t2, ...]; electrical values scaled by ElectricalFactor if asked. Null when a cell does not parse.</summary>
        internal List<double> GetTabularArray(bool bUseElectricalFactor)
        {
            var values = new List<double>();
            foreach (DataGridViewRow row in dgvTabular.Rows)
            {
                if (row.IsNewRow)
                    continue;
                // A single cell that does not parse makes the whole method return null, not a
                // partial list.
                double dElectrical = FloatingPoint.ConvertStringToDouble(Convert.ToString(row.Cells[dgvcElectrical.Index].Value));
                double dPhysical = FloatingPoint.ConvertStringToDouble(Convert.ToString(row.Cells[dgvcPhysical.Index].Value));
                if (double.IsNaN(dElectrical) || double.IsNaN(dPhysical))
                    return null;
                // For example, with ElectricalFactor 1000 a displayed electrical value of 5 is
                // stored as 0.005.
                values.Add(bUseElectricalFactor ? dElectrical / ElectricalFactor : dElectrical);
                values.Add(dPhysical);
            }
            return values;
        }

        protected override bool GetLinearizationSettings(out SensorLinearizationType linearizationType, out Array linearizationData, out SensorLinConversionType linConversionType)
        {
            linearizationType = SensorLinearizationType.MultiLinearSegment;
            linConversionType = SensorLinConversionType.Tabular;
            linearizationData = null;
            List<double> values = GetTabularArray(true);
            // At least 4 values, that is two rows, are required. Fewer rows, a bad cell or no
            // sensor leaves the data null and returns false.
            if (m_objSensor == null || values == null || values.Count < 4)
                return false;
            linearizationData = values.ToArray();
            return true;
        }

        protected override bool SetLinearizationSettings(SensorLinearizationType linearizationType, Array linearizationData, SensorLinConversionType linConversionType)
        {
            // Rejects non-tabular data and anything shorter than two pairs, leaving the grid
            // untouched.
            if (linConversionType != SensorLinConversionType.Tabular || linearizationData == null || linearizationData.Length < 4)
                return false;
            // The handler is detached so that filling the cells does not reformat each cell and
            // redraw the graph once per cell.
            dgvTabular.CellValueChanged -= dgvTabular_CellValueChanged;
            dgvTabular.Rows.Clear();
            // The i + 1 < Length test drops an odd trailing value; for example, 5 values give two
            // rows.
            for (int i = 0; i + 1 < linearizationData.Length; i += 2)
            {
                object electrical = linearizationData.GetValue(i);
                object physical = linearizationData.GetValue(i + 1);
                int index = dgvTabular.Rows.Add();
                // Elements that are not double become NaN. Electrical values are multiplied by
                // ElectricalFactor to undo the division made in GetTabularArray.
                dgvTabular.Rows[index].Cells[dgvcElectrical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed((electrical is double ? (double)electrical : double.NaN) * ElectricalFactor, 7, m_strElectricalUnits).Trim();
                dgvTabular.Rows[index].Cells[dgvcPhysical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(physical is double ? (double)physical : double.NaN, 7, m_strTechnicalunits).Trim();
            }
            dgvTabular.CellValueChanged += dgvTabular_CellValueChanged;
            // Sorting restores electrical order, and SetMaxPolynomial caps the polynomial order to
            // the new row count.
            dgvTabular.Sort(this);
            SetMaxPolynomial();
            dgvTabular.ClearSelection();
            return true;
        }

        protected override void InitControl(bool bForce)
        {
            if (bForce)
                SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, new double[] { 0, 0, 1, 1 }, SensorLinConversionType.Tabular);
            base.InitControl(bForce);
        }

        internal override void UpdateGraph()
        {
            // Uses unscaled values, as displayed. dMin and dMax become the electrical range of the
            // table and stay NaN when a cell does not parse.
            List<double> values = GetTabularArray(false);
            double dMin = double.NaN, dMax = double.NaN;
            if (values != null)
                for (int i = 0; i < values.Count; i += 2)
                {
                    // The step of 2 visits only the electrical entries at even indexes.
                    if (double.IsNaN(dMin) || values[i] < dMin)
                        dMin = values[i];
                    if (double.IsNaN(dMax) || values[i] > dMax)
                        dMax = values[i];
                }
            pnlGraph.UsePolynomialTabular(chkPolynomial.Checked, (int)nudPolynomial.Value);
            pnlGraph.SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, values, SensorLinConversionType.slctMultiLinearSegment, ConvertElectrical(m_dTechnicalRangeFrom), ConvertElectrical(m_dTechnicalRangeTo), dMin, dMax, m_strElectricalUnits);
        }

        /// <summary>The polynomial order may be at most one less than the number of rows.</summary>
        protected void SetMaxPolynomial()
        {
            // For example, 5 rows allow at most order 4. With one row or none the limit stays 1,
            // the box's minimum. A value above the new limit is lowered to it.
            int nMax = Math.Max(1, dgvTabular.Rows.Count - 1);
            nudPolynomial.Maximum = nMax;
            if (nudPolynomial.Value > nMax)
                nudPolynomial.Value = nMax;
        }

        internal virtual void TabularValueChanged()
        {
            UpdateGraph();
            TriggerInformationChanged();
        }

        /// <summary>Orders rows by electrical value; rows that do not parse go last.</summary>
        public int Compare(object x, object y)
        {
            double dX = FloatingPoint.ConvertStringToDouble(Convert.ToString(((DataGridViewRow)x).Cells[dgvcElectrical.Index].Value));
            double dY = FloatingPoint.ConvertStringToDouble(Convert.ToString(((DataGridViewRow)y).Cells[dgvcElectrical.Index].Value));
            // Unparsable values sort after every number, and two unparsable values compare as
            // equal.
            if (double.IsNaN(dX))
                return double.IsNaN(dY) ? 0 : 1;
            if (double.IsNaN(dY))
                return -1;
            return dX.CompareTo(dY);
        }

        protected void dgvTabular_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes in the header row are ignored.
            if (e.RowIndex < 0)
                return;
            DataGridViewCell cell = dgvTabular.Rows[e.RowIndex].Cells[e.ColumnIndex];
            double dValue = FloatingPoint.ConvertStringToDouble(Convert.ToString(cell.Value));
            string strUnits = e.ColumnIndex == dgvcElectrical.Index ? m_strElectricalUnits : m_strTechnicalunits;
            dgvTabular.CellValueChanged -= dgvTabular_CellValueChanged;
            // An entry that does not parse is written back as 0. The handler is detached so that
            // writing the formatted text does not call it again.
            cell.Value = FloatingPoint.ConvertDoubleToStringTrimmed(double.IsNaN(dValue) ? 0 : dValue, 7, strUnits).Trim();
            dgvTabular.CellValueChanged += dgvTabular_CellValueChanged;
            TabularValueChanged();
        }

        protected void dgvTabular_SelectionChanged(object sender, EventArgs e)
        {
            // Removal is allowed only while more than two rows exist, so the table keeps the four
            // values that GetLinearizationSettings needs.
            btnRemoveRow.Enabled = dgvTabular.SelectedRows.Count > 0 && dgvTabular.Rows.Count > 2;
        }

        private void btnAddRow_Click(object sender, EventArgs e)
        {
            List<double> values = GetTabularArray(false);
            // The new row continues the last row: for example, a last row of (4, 20) adds (5, 20).
            // If any cell does not parse, (0, 0) is added instead.
            double dElectrical = values != null && values.Count >= 2 ? values[values.Count - 2] + 1 : 0;
            double dPhysical = values != null && values.Count >= 2 ? values[values.Count - 1] : 0;
            AddRow(dElectrical, dPhysical);
        }

        private void btnRemoveRow_Click(object sender, EventArgs e)
        {
            // The count is checked before each removal, so with three rows all selected only one
            // row is removed.
            foreach (DataGridViewRow row in dgvTabular.SelectedRows)
                if (dgvTabular.Rows.Count > 2)
                    dgvTabular.Rows.Remove(row);
            SetMaxPolynomial();
            TabularValueChanged();
        }

        /// <summary>Adds the live value of the measurement channel as a new row.</summary>
        private void btnMeasureNow_Click(object sender, EventArgs e)
        {
            // A NaN reading adds nothing; otherwise the measured value becomes the electrical
            // value with a technical value of 0.
            double dValue = MeasureChannelValue(m_Owner, m_strElectricalUnits);
            if (!double.IsNaN(dValue))
                AddRow(dValue, 0);
        }

        /// <summary>Reads the table from a CSV file: one "electrical;technical" pair a line (',' or tab also separate).</summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = Resources.IDS_IMPORT_CSV_FILTER })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                var values = new List<double>();
                foreach (string line in File.ReadAllLines(dialog.FileName))
                {
                    // A line splits on any of ';', ',' or tab. Lines with fewer than two fields,
                    // or with fields that do not parse (such as a header line), are skipped.
                    string[] parts = line.Split(new[] { ';', ',', '\t' });
                    if (parts.Length < 2)
                        continue;
                    double dElectrical = FloatingPoint.ConvertStringToDouble(parts[0]);
                    double dPhysical = FloatingPoint.ConvertStringToDouble(parts[1]);
                    if (double.IsNaN(dElectrical) || double.IsNaN(dPhysical))
                        continue;
                    // The division matches the scaling of the sensor array, so
                    // SetLinearizationSettings shows the file values unchanged after multiplying
                    // back.
                    values.Add(dElectrical / ElectricalFactor);
                    values.Add(dPhysical);
                }
                // With fewer than two valid lines the call returns false and the table stays as it
                // was.
                if (SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, values.ToArray(), SensorLinConversionType.Tabular))
                    TabularValueChanged();
            }
        }

        private void chkPolynomial_CheckedChanged(object sender, EventArgs e)
        {
            // The order box is usable only while the polynomial fit is on.
            nudPolynomial.Enabled = chkPolynomial.Checked;
            UpdateGraph();
        }

        private void AddRow(double dElectrical, double dPhysical)
        {
            // The handler is detached so the two writes below do not each reformat and redraw.
            dgvTabular.CellValueChanged -= dgvTabular_CellValueChanged;
            int index = dgvTabular.Rows.Add();
            dgvTabular.Rows[index].Cells[dgvcElectrical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(dElectrical, 7, m_strElectricalUnits).Trim();
            dgvTabular.Rows[index].Cells[dgvcPhysical.Index].Value = FloatingPoint.ConvertDoubleToStringTrimmed(dPhysical, 7, m_strTechnicalunits).Trim();
            dgvTabular.CellValueChanged += dgvTabular_CellValueChanged;
            // Sorting moves the new row to its place by electrical value.
            dgvTabular.Sort(this);
            SetMaxPolynomial();
            TabularValueChanged();
        }

        private void InitializeComponent()
        {
            dgvTabular = new DataGridView();
            dgvcElectrical = new DataGridViewTextBoxColumn { HeaderText = "Electrical", SortMode = DataGridViewColumnSortMode.NotSortable };
            dgvcPhysical = new DataGridViewTextBoxColumn { HeaderText = "Technical", SortMode = DataGridViewColumnSortMode.NotSortable };
            btnMeasureNow = new Button { Text = "Measure", Dock = DockStyle.Left };
            btnImport = new Button { Image = Resources.tabular_csv_import_icon_18x18, Dock = DockStyle.Left, Width = 28 };
            btnAddRow = new Button { Text = "+", Dock = DockStyle.Left, Width = 28 };
            btnRemoveRow = new Button { Text = "-", Dock = DockStyle.Left, Width = 28 };
            chkPolynomial = new CheckBox { Text = "Polynomial", Dock = DockStyle.Left };
            nudPolynomial = new NumericUpDown { Minimum = 1, Maximum = 9, Value = 1, Enabled = false, Dock = DockStyle.Left, Width = 40 };
            ((System.ComponentModel.ISupportInitialize)nudPolynomial).BeginInit();
            SuspendLayout();
            dgvTabular.Columns.AddRange(new DataGridViewColumn[] { dgvcElectrical, dgvcPhysical });
            dgvTabular.AllowUserToAddRows = false;
            dgvTabular.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvTabular.Dock = DockStyle.Top;
            dgvTabular.Height = 120;
            dgvTabular.CellValueChanged += dgvTabular_CellValueChanged;
            dgvTabular.SelectionChanged += dgvTabular_SelectionChanged;
            btnMeasureNow.Click += btnMeasureNow_Click;
            btnImport.Click += btnImport_Click;
            btnAddRow.Click += btnAddRow_Click;
            btnRemoveRow.Click += btnRemoveRow_Click;
            chkPolynomial.CheckedChanged += chkPolynomial_CheckedChanged;
            nudPolynomial.ValueChanged += (sender, e) => UpdateGraph();
            var pnlButtons = new Panel { Dock = DockStyle.Top, Height = 26 };
            pnlButtons.Controls.AddRange(new Control[] { nudPolynomial, chkPolynomial, btnRemoveRow, btnAddRow, btnImport, btnMeasureNow });
            Controls.Add(pnlButtons);
            Controls.Add(dgvTabular);
            Name = "TabularLinearization";
            ((System.ComponentModel.ISupportInitialize)nudPolynomial).EndInit();
            ResumeLayout(false);
        }
    }
}
