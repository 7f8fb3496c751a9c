/*
 * Dialog that lists a digital torque channel's available measuring times in a drop-down list and
 * writes the chosen one back to the channel when closed with OK. The constructor fills the combo
 * box, and if the channel's current time is not within a small tolerance of a listed value, it is
 * inserted and the list is re-sorted. Entries below the first listed available time are flagged,
 * and the owner-draw handler paints them with a yellow background.
 */
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Controls.Generic.Help;
using Perception.Core.Conversion;
using Perception.Core.Numerics;
using Perception.DXperience;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// This dialog allows setting the measuring time of a digital torque channel.
    /// </summary>
    public class MeasuringTimeForm : PerceptionForm
    {
        private IPWDigitalTorqueChannel _channel;
        /// <summary>
        /// Snapshot of the channel's available times, refreshed by UpdateMeasuringTimes; an empty
        /// list when the channel reports null.
        /// </summary>
        private List<double> _availableMeasuringTimes = new List<double>();
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblMeasuringTime;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ToolTip toolTip;
        private Perception.Controls.Extended_Controls.BorderedLabel lblDescription;
        private System.Windows.Forms.ComboBox cmbMeasuringTime;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Integration.ElementHost btnHelp;
        private Perception.Controls.Generic.Help.HelpButtonWPF helpButtonWPF1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasuringTimeForm"/> class.
        /// </summary>
        public MeasuringTimeForm(IPWDigitalTorqueChannel channel)
        {
            // Controls are created here, so this must run before the tooltips, colours and help
            // child below are touched.
            InitializeComponent();
            _channel = channel;

            this.toolTip.SetToolTip(this.lblMeasuringTime, Properties.Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME);
            this.toolTip.SetToolTip(this.cmbMeasuringTime, Properties.Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME);

            this.lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            this.lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

            // InitializeComponent sets the element host's child to helpButtonWPF1, so this cast
            // yields that instance.
            var help = this.btnHelp.Child as HelpButtonWPF;
            help.HelpTopicType = Perception.Interfaces.Help.ContextHelpTopicType.BuiltIn;

            var availableMeasuringTimes = _channel.AvailableMeasuringTimes;
            FillAvailableMeasuringTimes(availableMeasuringTimes, _channel.MeasuringTime);
            UpdateMeasuringTimes();
        }

        /// <summary>
        /// Rebuilds the combo items from the given times and selects the entry matching
        /// measuringTime. Items are cleared first so a repeated call does not duplicate entries; a
        /// null list leaves the combo empty with nothing selected.
        /// </summary>
        private void FillAvailableMeasuringTimes(IReadOnlyList<double> availableMeasuringTimes, double measuringTime)
        {
            this.cmbMeasuringTime.Items.Clear();
            if (availableMeasuringTimes == null)
            {
                return;
            }

            // Add the current value if not already in the list;
            List<double> tempAvailableMeasuringTimes = new List<double>(availableMeasuringTimes);
            // Starts at the first item, but the loop below overwrites it because the current value
            // is either already present or added.
            int index = 0;

            // delta based on value
            double delta = 1e-5 * Math.Abs(measuringTime);

            // fallback for measuringTime == 0
            if (delta == 0)
            {
                // The relative tolerance would be zero for a measuring time of 0, so an absolute
                // one is used instead.
                delta = 1e-5;
            }

            // Some values might be close in value but equal and we want to get rid of
            // that issues so we compare with small delta.
            if (!tempAvailableMeasuringTimes.Any(item => FloatCompare.Compare(item, measuringTime, delta) == 0))
            {
                // The list is sorted only when the current value is added, which keeps it in
                // ascending order; e.g. {0.1, 1} with a current time of 0.25 becomes {0.1, 0.25,
                // 1}.
                tempAvailableMeasuringTimes.Add(measuringTime);
                tempAvailableMeasuringTimes.Sort();
            }
            foreach (var strValue in tempAvailableMeasuringTimes)
            {
                // Compares against the first entry of the channel's own list, so only an inserted
                // value can fall below it; e.g. {0.1, 1} with a current time of 0.05 flags the
                // 0.05 entry.
                bool warning = strValue < availableMeasuringTimes[0];
                int idx = this.cmbMeasuringTime.Items.Add(new MeasuringTimeComboBoxItem(strValue, warning));
                // Uses the same tolerance as the insertion check, so the entry that caused the
                // current value to be skipped is the one selected.
                if (FloatCompare.Compare(strValue, measuringTime, delta) == 0)
                {
                    index = idx;
                }
            }

            if (index >= 0)
            {
                this.cmbMeasuringTime.SelectedIndex = index;
            }
        }

        private void UpdateMeasuringTimes()
        {
            if (_channel == null)
            {
                return;
            }

            // A null list from the channel becomes an empty copy, not a null field.
            _availableMeasuringTimes = new List<double>(_channel.AvailableMeasuringTimes ?? Enumerable.Empty<double>());
        }
        private void OnDisposed(object sender, EventArgs e)
        {
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only an OK close commits; Cancel or Escape leaves the channel unchanged, and no
            // selected item writes nothing.
            if (this.DialogResult == DialogResult.OK)
            {
                MeasuringTimeComboBoxItem item = this.cmbMeasuringTime.SelectedItem as MeasuringTimeComboBoxItem;
                if (item != null)
                {
                    _channel.MeasuringTime = item.MeasuringTime;
                }
            }
            base.OnFormClosing(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking out the modifier bits means Escape closes the dialog even with Shift, Ctrl
            // or Alt held.
            Keys key = keyData & Keys.KeyCode;
            if (key == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Called because the combo's DrawMode is OwnerDrawFixed; an index of -1, e.g. with no
        /// items, draws an empty row.
        /// </summary>
        private void cmbMeasuringTime_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            string text = string.Empty;
            Color foreColor = e.ForeColor;
            if (e.Index >= 0)
            {
                text = this.cmbMeasuringTime.Items[e.Index].ToString();
                if (this.cmbMeasuringTime.Items[e.Index] is MeasuringTimeComboBoxItem item && item.Warning)
                {
                    // Black text is forced on the yellow background so a flagged entry stays
                    // readable.
                    foreColor = System.Drawing.Color.Black;
                    using (SolidBrush backgroundBrush = new SolidBrush(ColorHelper.SELDAVIK_ALARM_YELLOW))
                    {
                        e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
                    }
                }
            }

            using (SolidBrush sb = new SolidBrush(foreColor))
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Center;

                    e.Graphics.DrawString(text, e.Font, sb, e.Bounds, sf);
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasuringTimeForm));
            this.lblMeasuringTime = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.cmbMeasuringTime = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Integration.ElementHost();
            this.helpButtonWPF1 = new Perception.Controls.Generic.Help.HelpButtonWPF();
            this.SuspendLayout();
            // 
            // lblMeasuringTime
            // 
            resources.ApplyResources(this.lblMeasuringTime, "lblMeasuringTime");
            this.lblMeasuringTime.Name = "lblMeasuringTime";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BorderColor = System.Drawing.Color.Black;
            this.lblDescription.Name = "lblDescription";
            // 
            // cmbMeasuringTime
            // 
            this.cmbMeasuringTime.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbMeasuringTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeasuringTime.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMeasuringTime, "cmbMeasuringTime");
            this.cmbMeasuringTime.Name = "cmbMeasuringTime";
            this.cmbMeasuringTime.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cmbMeasuringTime_DrawItem);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Child = this.helpButtonWPF1;
            // 
            // MeasuringTimeForm
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbMeasuringTime);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblMeasuringTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeasuringTimeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Combo box entry holding a measuring time, its warning flag and its display text.
    /// </summary>
    internal class MeasuringTimeComboBoxItem
    {
        #region members
        private bool _warning = false;

        private double _measuringTime = double.NaN;

        private string _friendlyName = string.Empty;
        #endregion

        #region constrcutor
        public MeasuringTimeComboBoxItem(double value, bool warning = false)
        {
            _measuringTime = value;
            // The display text is built once here; ToString returns it, and the combo box shows
            // that string.
            _friendlyName = FloatingPoint.ConvertDoubleToString(value, 4, "s") + "s";
            _warning = warning;
        }
        #endregion

        #region overridden
        public override string ToString()
        {
            return _friendlyName;
        }
        #endregion

        #region public properties
        public double MeasuringTime
        {
            get
            {
                return _measuringTime;
            }
        }
        public bool Warning
        {
            get
            {
                return _warning;
            }
        }
        #endregion
    }
}
