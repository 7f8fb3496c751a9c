/*
 * Shows one measurement range either as a drop-down of supported ranges or as a fixed read-only
 * label, with a value scaled by the CT and burden factors next to it. Property setters that change
 * appearance call UpdateUI, which parses the current range through GetValue and colours the
 * caption red when MarkMissingInformation is on and no valid range is set. It also fills the
 * scaled label and shows a header row above it. UpdateRange lets a caller pick the list entry from
 * a selection mode and a value. Changes to the drop-down selection or to the fixed label's text
 * raise OnValueChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Perception.Sheets.MU
{
    public class muRangeControl : UserControl
    {
        #region local declarations
        /// <summary>
        /// CT and burden factors used by UpdateUI; while the CT factor stays at its default of 1,
        /// no scaled value is shown.
        /// </summary>
        private double _factorCT = 1;
        private double _factorBurden = 1;
        /// <summary>
        /// Separate from toolTip1: this one carries the whole-control text set through the ToolTip
        /// property, and OnDisposed disposes it and sets it to null.
        /// </summary>
        private ToolTip _toolTip = new ToolTip();
        private string _units = "";
        private string _sign = "";

        private bool _markMissingInformation = false;
        private bool _selectable = true;
        private Perception.MU.Calculations.BaseVoltageCurrentSensor _selectedSensor = null;
        /// <summary>
        /// Re-entrancy guard for UpdateUI, whose own label and selection changes can lead back into
        /// it through change events and their subscribers.
        /// </summary>
        private bool _isBusy = false;

        private string _tooltipPrimary = "The primary value at the input of the CT";
        private string _tooltipSecondary = "The electrical value at the input of the recorder";

        private IContainer components;
        private Panel panel1;
        private Panel pnlTitle;
        private Label lblScaledRange;
        private Label lblRangeValue;
        private ComboBox cbxRange;
        private Label lblRange;
        private Label lblSecondary;
        private Label lblPrimary;
        private ToolTip toolTip1;

        public event EventHandler OnValueChanged;
        #endregion

        public muRangeControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because toolTip1 and the labels it targets are
            // created there.
            UpdateToolTips();

            Disposed += OnDisposed;
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            _toolTip?.Dispose();
            _toolTip = null;
        }

        [Description("Determines the ToolTip shown when the mouse hovers over this user control")]
        [Category("Custom")]
        public string ToolTip
        {
            get { return _toolTip.GetToolTip(this); }
            set
            {
                _toolTip.SetToolTip(this, value);
                foreach (Control c in this.Controls)
                {
                    // Visits only the controls directly under this one and leaves out the listed
                    // value controls.
                    if (c != lblPrimary && c != lblSecondary && c != lblRangeValue && c != cbxRange)
                        _toolTip.SetToolTip(c, value);
                }
            }
        }

        public string ToolTipPrimary
        {
            get { return _tooltipPrimary; }
            set { _tooltipPrimary = value; UpdateToolTips(); }
        }

        private void UpdateToolTips()
        {
            // The primary text goes on its header and the scaled label, and the secondary text on
            // its header and on both range inputs, so the label and drop-down share it.
            toolTip1.SetToolTip(lblPrimary, _tooltipPrimary);
            toolTip1.SetToolTip(lblScaledRange, _tooltipPrimary);

            toolTip1.SetToolTip(lblSecondary, _tooltipSecondary);
            toolTip1.SetToolTip(lblRangeValue, _tooltipSecondary);
            toolTip1.SetToolTip(cbxRange, _tooltipSecondary);
        }

        public string ToolTipSecondary
        {
            get { return _tooltipSecondary; }
            set { _tooltipSecondary = value; UpdateToolTips(); }
        }

        public double FactorCT
        {
            get { return _factorCT; }
            set { _factorCT = value; UpdateUI(); }
        }

        public double FactorBurden
        {
            get { return _factorBurden; }
            set { _factorBurden = value; UpdateUI(); }
        }

        [Description("Mark the missing information")]
        [Category("Custom")]
        [DefaultValue(false)]
        public bool MarkMissingInformation
        {
            get { return _markMissingInformation; }
            set { _markMissingInformation = value; UpdateUI(); }
        }

        [Description("The supported ranges")]
        [Category("Custom")]
        public ComboBox.ObjectCollection Items
        {
            get { return cbxRange.Items; }
            set
            {
                // The incoming collection is read by index after Clear, so it must not be this
                // control's own Items, which would already be empty.
                cbxRange.Items.Clear();
                for (int i = 0; i < value.Count; i++)
                    cbxRange.Items.Add(value[i]);
            }
        }

        [Description("Left location in pixels of the range value")]
        [Category("Custom")]
        [DefaultValue(63)]
        public int Left_OutputValue
        {
            get { return lblRangeValue.Left; }
            set
            {
                // Label and drop-down share one position, so switching Selectable shows the value
                // in the same place; the caption is narrowed to end one pixel before it.
                lblRangeValue.Left = value;
                cbxRange.Left = value;
                lblRange.Width = cbxRange.Left - 1;
                UpdateUI();
            }
        }

        [Description("Width in pixels of the output value")]
        [Category("Custom")]
        [DefaultValue(90)]
        public int Width_OutputValue
        {
            get { return lblRangeValue.Width; }
            set
            {
                lblRangeValue.Width = value;
                cbxRange.Width = value;
                UpdateUI();
            }
        }

        [Description("Defines if the range value is selectable")]
        [Category("Custom")]
        [DefaultValue(true)]
        public bool Selectable
        {
            // The label and the drop-down swap visibility; the flag itself is kept in a field.
            get { return _selectable; }
            set
            {
                _selectable = value;
                // Exactly one of the fixed label and the drop-down is visible at a time.
                lblRangeValue.Visible = !value;
                cbxRange.Visible = value;
                UpdateUI();
            }
        }

        [Description("The fore ground color of the label text")]
        [Category("Custom")]
        public Color RangeForeColor
        {
            get { return lblRange.ForeColor; }
            set { lblRange.ForeColor = value; }
        }

        [Description("The label text")]
        [Category("Custom")]
        [DefaultValue("Range:")]
        public string LabelText
        {
            get { return lblRange.Text; }
            set { lblRange.Text = value; }
        }

        public object SelectedItem
        {
            get { return cbxRange.SelectedItem; }
            set
            {
                // If the assignment throws, the selection is cleared rather than the error passed
                // on; UpdateUI runs in either case.
                try
                {
                    cbxRange.SelectedItem = value;
                }
                catch
                {
                    cbxRange.SelectedItem = null;
                }
                UpdateUI();
            }
        }

        public int SelectedIndex
        {
            get { return cbxRange.SelectedIndex; }
            set
            {
                // An index outside the list, such as 5 for a three-item list, throws
                // ArgumentOutOfRangeException in the ComboBox and ends here as no selection (-1).
                // A changed index also raises cbxRange_SelectedIndexChanged, so UpdateUI and
                // OnValueChanged run before the UpdateUI below.
                try
                {
                    cbxRange.SelectedIndex = value;
                }
                catch
                {
                    cbxRange.SelectedIndex = -1;
                }
                UpdateUI();
            }
        }

        /// <summary>
        /// Reads the drop-down selection when Selectable is set, otherwise the fixed label text. It
        /// returns NaN for no selection, for the cbxHelper.SELECT entry or for empty text. With
        /// Units "A" and Sign "+", the text " +10 A " is trimmed to "+10 A", loses the unit to give
        /// "+10", then loses its first character to give "10" before conversion.
        /// </summary>
        public double GetValue()
        {
            string range = "";

            if (Selectable)
            {
                if (SelectedItem == null)
                    return double.NaN;

                range = SelectedItem.ToString();

                if (range == cbxHelper.SELECT)
                    return double.NaN;

            }
            else
            {
                range = lblRangeValue.Text;
            }

            if (string.IsNullOrEmpty(range))
                return double.NaN;

            range = range.Trim();
            if (!string.IsNullOrEmpty(Units) && range.EndsWith(Units))
            {
                range = range.Substring(0, range.Length - Units.Length);
                range = range.Trim();
            }

            if (!string.IsNullOrEmpty(Sign) && range.StartsWith(Sign))
            {
                range = range.Substring(1, range.Length - 1);
                range = range.Trim();
            }

            return MUHelper.ConvertToDouble(range);
        }

        [Description("Units")]
        [Category("Custom")]
        public string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        [Description("Sign")]
        [Category("Custom")]
        public string Sign
        {
            get { return _sign; }
            set {_sign = value; }
        }

        public Perception.MU.Calculations.BaseVoltageCurrentSensor SelectedSensor
        {
            get { return _selectedSensor; }
            set { _selectedSensor = value; }
        }

        /// <summary>
        /// In the Automatically and Manually modes, cbxHelper looks up the nearest list index for
        /// rangeValue and can rewrite rangeValue through the ref argument; in FromRecorder mode the
        /// caller's selIndex is used unchanged. A negative index falls back to the first entry and
        /// a return of 0; otherwise that entry is selected and the range value returned.
        /// </summary>
        public double UpdateRange(rangeSelection selection, double rangeValue, ref int selIndex)
        {
            switch (selection)
            {
                case rangeSelection.Automatically:
                    selIndex = cbxHelper.getNearestIndexFromRangeValue(cbxRange, ref rangeValue);
                    break;

                case rangeSelection.Manually:
                    double manualRangeValue = rangeValue;
                    selIndex = cbxHelper.getNearestIndexFromRangeValue(cbxRange, ref manualRangeValue);
                    rangeValue = manualRangeValue;
                    break;

                case rangeSelection.FromRecorder:
                    break;
            }

            if (selIndex >= 0)
            {
                SelectedIndex = selIndex;
                return rangeValue;
            }
            else
            {
                SelectedIndex = 0;
                return 0;
            }
        }

        private void UpdateUI()
        {
            // Returns at once while a call is already in progress, including calls raised by this
            // method's own label changes.
            if (_isBusy)
                return;

            try
            {
                _isBusy = true;

                // Set the position of the lblScaledRange
                lblScaledRange.Left = cbxRange.Left + cbxRange.Width + 3;
                lblScaledRange.Width = Width - lblScaledRange.Left;

                // highlight in red, the range if the range is not selected
                // or the range value is "---"

                double range = GetValue();

                if (!Selectable)
                {
                    // In fixed mode, index 0 counts as no range as well as -1, so the label shows
                    // the placeholder "---". A higher index copies the drop-down text into the
                    // label, which raises OnValueChanged through TextChanged when the text
                    // differs.
                    if (cbxRange.SelectedIndex < 1)
                    {
                        lblRangeValue.Text = "---";
                        if (_markMissingInformation)
                            lblRange.ForeColor = Color.Red;
                        else
                            lblRange.ForeColor = SystemColors.ControlText;
                    }
                    else
                    {
                        lblRangeValue.Text = cbxRange.Text;
                        lblRange.ForeColor = SystemColors.ControlText;
                    }
                }
                else if (double.IsNaN(range))
                {
                    if (_markMissingInformation)
                        lblRange.ForeColor = Color.Red;
                    else
                        lblRange.ForeColor = SystemColors.ControlText;
                }
                else
                {
                    lblRange.ForeColor = SystemColors.ControlText;
                }

                if (double.IsNaN(range))
                {
                    lblScaledRange.Text = "";
                }
                else if (_factorCT == 1.0)
                {
                    lblScaledRange.Text = "";
                }
                else
                {
                    // Example: a range of 5 with CT factor 100 and burden factor 2 gives 250,
                    // which is capped at the selected sensor's RangeMax_DC when a sensor is set.
                    double recordersInput = _factorCT * range / _factorBurden;
                    if (_selectedSensor != null && recordersInput > _selectedSensor.RangeMax_DC)
                    {
                        recordersInput = _selectedSensor.RangeMax_DC;
                    }
                    lblScaledRange.Text = MUHelper.ConvertDouble2String(recordersInput, 4, "A").Trim() + "A";
                }

                // With no scaled text the header labels are hidden; the finally block still clears
                // _isBusy on this early return.
                if (string.IsNullOrEmpty(lblScaledRange.Text))
                {
                    lblPrimary.Visible = false;
                    lblSecondary.Visible = false;
                    return;
                }

                lblPrimary.Visible = true;
                lblSecondary.Visible = true;

                // Each header is aligned with its column: the primary header over the scaled value
                // and the secondary header over the range input.
                lblPrimary.Left = lblScaledRange.Left;
                lblPrimary.Width = lblScaledRange.Width;

                lblSecondary.Left = cbxRange.Left;
                lblSecondary.Width = cbxRange.Width;
            }
            finally
            {
                _isBusy = false;
            }
        }

        /// <summary>
        /// The display is refreshed before listeners are notified, so they see the updated labels.
        /// </summary>
        private void cbxRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateUI();
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// In fixed mode this fires from inside UpdateUI while _isBusy is set, so a listener that
        /// changes a property here does not trigger another refresh.
        /// </summary>
        private void lblRangeValue_TextChanged(object sender, EventArgs e)
        {
            OnValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void muRangeControl_Resize(object sender, EventArgs e)
        {
            // The scaled label's width fills the space remaining to the right, so it is
            // recalculated on every resize.
            UpdateUI();
        }

        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1; _toolTip is not part of it and is disposed in OnDisposed
            // instead.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            panel1 = new Panel();
            lblScaledRange = new Label();
            lblRangeValue = new Label();
            cbxRange = new ComboBox();
            lblRange = new Label();
            pnlTitle = new Panel();
            lblPrimary = new Label();
            lblSecondary = new Label();
            toolTip1 = new ToolTip(components);
            panel1.SuspendLayout();
            pnlTitle.SuspendLayout();
            SuspendLayout();

            // panel1
            panel1.Controls.Add(lblScaledRange);
            panel1.Controls.Add(lblRangeValue);
            panel1.Controls.Add(cbxRange);
            panel1.Controls.Add(lblRange);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 21);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new Size(284, 26);
            panel1.TabIndex = 0;

            // lblScaledRange
            lblScaledRange.Location = new Point(209, 0);
            lblScaledRange.Name = "lblScaledRange";
            lblScaledRange.Size = new Size(74, 21);
            lblScaledRange.TabIndex = 7;
            lblScaledRange.Text = "===";
            lblScaledRange.TextAlign = ContentAlignment.MiddleLeft;

            // lblRangeValue
            lblRangeValue.Location = new Point(65, 0);
            lblRangeValue.Name = "lblRangeValue";
            lblRangeValue.Size = new Size(121, 21);
            lblRangeValue.TabIndex = 1;
            lblRangeValue.Text = "---";
            lblRangeValue.TextAlign = ContentAlignment.MiddleLeft;
            lblRangeValue.Visible = false;
            lblRangeValue.TextChanged += lblRangeValue_TextChanged;

            // cbxRange
            cbxRange.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxRange.FormattingEnabled = true;
            cbxRange.Location = new Point(65, 0);
            cbxRange.Name = "cbxRange";
            cbxRange.Size = new Size(121, 21);
            cbxRange.TabIndex = 5;
            cbxRange.SelectedIndexChanged += cbxRange_SelectedIndexChanged;

            // lblRange
            lblRange.Location = new Point(0, 0);
            lblRange.Name = "lblRange";
            lblRange.Size = new Size(57, 21);
            lblRange.TabIndex = 0;
            lblRange.Text = "Range:";
            lblRange.TextAlign = ContentAlignment.MiddleLeft;

            // pnlTitle
            pnlTitle.Controls.Add(lblPrimary);
            pnlTitle.Controls.Add(lblSecondary);
            pnlTitle.Dock = DockStyle.Top;
            pnlTitle.Location = new Point(0, 0);
            pnlTitle.Margin = new Padding(0);
            pnlTitle.Name = "pnlTitle";
            pnlTitle.Size = new Size(284, 21);
            pnlTitle.TabIndex = 0;

            // lblPrimary
            lblPrimary.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblPrimary.Location = new Point(209, 3);
            lblPrimary.Name = "lblPrimary";
            lblPrimary.Size = new Size(53, 13);
            lblPrimary.TabIndex = 1;
            lblPrimary.Text = "Primary:";

            // lblSecondary
            lblSecondary.Location = new Point(65, 3);
            lblSecondary.Name = "lblSecondary";
            lblSecondary.Size = new Size(86, 13);
            lblSecondary.TabIndex = 0;
            lblSecondary.Text = "Recorder input:";

            // muRangeControl
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(pnlTitle);
            Name = "muRangeControl";
            Size = new Size(284, 47);
            Resize += muRangeControl_Resize;
            panel1.ResumeLayout(false);
            pnlTitle.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
