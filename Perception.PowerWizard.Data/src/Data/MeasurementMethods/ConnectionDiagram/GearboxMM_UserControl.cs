/*
 * A WinForms panel that draws the gearbox image from resources and arranges torque (M) and speed
 * (n) labels and channel combo boxes around it. Below the image, a settings table holds the
 * measure-at side, the speed ratio and the efficiency ratio. The constructor builds the controls,
 * binds the measurement method and its config setup, lays the controls out and hooks the event
 * handlers, in that order. User edits go through the private properties into the gearbox
 * measurement method, and its PropertyChanged notifications flow back to refresh the controls.
 * HoverLabel swaps its back colour while the mouse is over it, and ComboBoxBooleanFormatter pairs
 * a flag with display text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Perception.Core.ExtensionMethods;
using Perception.Core.Conversion;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;

using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    // =========================================================================
    // ... Gearbox Measurement Method User Control ....
    // =========================================================================
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    // =========================================================================
    internal class GearboxMM_UserControl : CustomChannelSelection<MechanicalConfigurationSetupRequirements>
    {
        // =====================================================================
        #region --- Designer Variables ---
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lbl_M_A;
        private System.Windows.Forms.Label lbl_n_A;
        /// <summary>
        /// Channel pickers exist only for side A; GetPhaseFromControl maps both to phase 1, and
        /// side B gets labels with no combo.
        /// </summary>
        private ComboBox_AutoDropDownWidth cmb_M_Channel;
        private ComboBox_AutoDropDownWidth cmb_n_Channel;
        private System.Windows.Forms.Label lbl_n_B;
        private System.Windows.Forms.Label lbl_M_B;
        /// <summary>
        /// Settings grid whose height is excluded when centring the image and the M/n rows
        /// vertically, both here and in DrawMeasurementMethod.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblSpeedRatio;
        private System.Windows.Forms.Label lblEfficiencyRatio;
        private System.Windows.Forms.Label lblMeasureAt;
        private System.Windows.Forms.ComboBox cmbMeasureAt;
        private System.Windows.Forms.TextBox txtSpeedRatio;
        private System.Windows.Forms.TextBox txtEfficiencyRatio;
        #endregion
        // =====================================================================
        #region --- Construction ---
        public GearboxMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            // Must run first, because every later statement touches the designer-created fields.
            InitializeComponent();

            // Buffered painting done entirely in WM_PAINT keeps the image drawn in OnPaint from
            // flickering; ResizeRedraw stays off because OnSizeChanged invalidates itself after
            // relaying out.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            DiagramHelper.InitControls(
                lbl_M_A,
                cmb_M_Channel
            );

            DiagramHelper.InitControls(
                lbl_n_A,
                cmb_n_Channel
            );

            // Side B labels are set up with a null control because no combo box sits on that side.
            DiagramHelper.InitControls(
                lbl_M_B,
                null
            );

            DiagramHelper.InitControls(
                lbl_n_B,
                null
            );

            lblMeasureAt.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            lblMeasureAt.ForeColor = Color.White;

            // True is shown as "A" and false as "B"; SetSelectedMeasureAtUI picks between them by
            // Value, so the order added does not matter.
            cmbMeasureAt.Items.Add(new ComboBoxBooleanFormatter(true, "A"));
            cmbMeasureAt.Items.Add(new ComboBoxBooleanFormatter(false, "B"));
            lblSpeedRatio.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            lblSpeedRatio.ForeColor = Color.White;
            lblEfficiencyRatio.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            lblEfficiencyRatio.ForeColor = Color.White;

            toolTip1.SetToolTip(cmb_M_Channel, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            toolTip1.SetToolTip(cmb_n_Channel, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            toolTip1.SetToolTip(lblMeasureAt, Properties.Resources.IDS_MEASURE_AT);
            toolTip1.SetToolTip(cmbMeasureAt, Properties.Resources.IDS_MEASURE_AT);
            toolTip1.SetToolTip(lblSpeedRatio, Properties.Resources.IDS_SPEED_RATIO);
            toolTip1.SetToolTip(txtSpeedRatio, Properties.Resources.IDS_SPEED_RATIO);
            toolTip1.SetToolTip(lblEfficiencyRatio, Properties.Resources.IDS_EFFICIENCY_RATIO);
            toolTip1.SetToolTip(txtEfficiencyRatio, Properties.Resources.IDS_EFFICIENCY_RATIO);

            // The method must be set before SetConfigSetup, which reads
            // MeasurementMethod.Requirements to choose channel types; with no method, a null
            // config setup is passed.
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);

            // Position the labels correctly.
            PositionLabels();
            // Handlers are attached only after the initial values are in place; OnDisposed
            // detaches them again through UnhookUI.
            HookUI();
            this.Disposed += OnDisposed;
        }
        #endregion
        #region --- Window Overrides ---
        /// <summary>
        /// With ResizeRedraw off, a resize needs both a fresh layout and an explicit Invalidate so
        /// the centred image is redrawn.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            PositionLabels();
            Invalidate();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Drawn after base painting, so the image lies on the background beneath the child
            // controls.
            DrawMeasurementMethod(e.Graphics);
        }
        #endregion ... Window Overrides ...
        // =====================================================================
        #region --- Class Overrides ---
        protected override void PositionLabels()
        {
            this.InvokeOnUI
            (
                () =>
                {
                    Int32 horizontalCenter = (this.Width / 2);
                    // Midpoint of the height left after the settings table; e.g. Height 300 and
                    // table 80 give 110.
                    Int32 verticalCenter = (this.Height - tableLayoutPanel1.Height) / 2;

                    // Both are zero, so labels touch the control edge and the rows touch the
                    // image.
                    Int32 verticalSpacing = 0;  // Space between label and control.
                    Int32 horizontalMargin = 0; // Space from edge of user control.

                    // Half the image height; with a 60-pixel image the rows are pushed 30 pixels
                    // above and below verticalCenter.
                    Int32 verticalImageMargin = ImageHeight / 2;

                    // Calculate required labels/controls widths.
                    Int32 labelMaxWidth = DiagramHelper.GetMaxWidthFromControls(0, lbl_M_A, lbl_n_A);
                    Int32 controlMaxWidth = DiagramHelper.GetMaxWidthFromControls(0, cmb_M_Channel, cmb_n_Channel);
                    Int32 labelMaxWidth2 = DiagramHelper.GetMaxWidthFromControls(0, lbl_M_B, lbl_n_B);

                    lbl_M_A.Width = labelMaxWidth;  // These are the 2 left side labels.
                    lbl_n_A.Width = labelMaxWidth;
                    cmb_M_Channel.Width = controlMaxWidth;
                    cmb_n_Channel.Width = controlMaxWidth;

                    lbl_M_B.Width = labelMaxWidth2;
                    lbl_n_B.Width = labelMaxWidth2;

                    // Set left edge of labels x 4
                    lbl_M_A.Left = lbl_n_A.Left = horizontalMargin;
                    // With side A, combos follow the A labels on the left and the B labels sit at
                    // the right edge; with side B, combos move to the right edge with the B labels
                    // just before them. E.g. Width 400, controlMaxWidth 120, labelMaxWidth2 50:
                    // combos at 280, B labels at 230.
                    if (MeasureAtA)
                    {
                        cmb_M_Channel.Left = cmb_n_Channel.Left = (horizontalMargin + labelMaxWidth);
                        lbl_M_B.Left = lbl_n_B.Left = this.Width - horizontalMargin - labelMaxWidth2;
                    }
                    else
                    {
                        cmb_M_Channel.Left = cmb_n_Channel.Left = this.Width - horizontalMargin - controlMaxWidth;
                        lbl_M_B.Left = lbl_n_B.Left = this.Width - horizontalMargin - controlMaxWidth - labelMaxWidth2;
                    }    

                    // Calculate/set vertical position.
                    lbl_M_A.Top = cmb_M_Channel.Top = lbl_M_B.Top = (verticalCenter - verticalImageMargin - verticalSpacing - cmb_M_Channel.Height); // Top Labels. (ie M_A)
                    lbl_n_A.Top = cmb_n_Channel.Top = lbl_n_B.Top = (verticalCenter + verticalImageMargin + verticalSpacing); // Bottom labels. (ie n_A)
                }
            );
        }
        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI
            (
                () =>
                {
                    // A capability above zero selects rotational types (Torque, Speed), otherwise
                    // TorqueLoad and LinearSpeed; GetTypeFromControl applies the same rule and the
                    // two must stay in step.
                    Int32 m_A = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.SupportedChannelType_MA);
                    PWChannelType m_A_channelType = m_A > 0 ?
                        PWChannelType.Torque :
                        PWChannelType.TorqueLoad;
                    FillChannelCombo(configSetup, cmb_M_Channel, 0, m_A_channelType);

                    Int32 n_A = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.SupportedChannelType_NA);
                    PWChannelType n_A_channelType = n_A > 0 ?
                        PWChannelType.Speed :
                        PWChannelType.LinearSpeed;
                    FillChannelCombo(configSetup, cmb_n_Channel, 0, n_A_channelType);

                    // After the channel lists, the settings table is refreshed from the current
                    // measurement method values.
                    SetSelectedMeasureAtUI(cmbMeasureAt, MeasureAtA);
                    SetRatioUI(txtSpeedRatio, SpeedRatio);
                    SetRatioUI(txtEfficiencyRatio, EfficiencyRatio);
                }
            );
        }
        protected override Int32 GetPhaseFromControl(Object callingControl)
        {
            Int32 phaseAorB = 0;
            // Only the two A combos give phase 1; any other control, null included, gives 2.
            if ((callingControl == cmb_n_Channel) || (callingControl == cmb_M_Channel))
            {
                phaseAorB = 1; // The A side channels.
            }
            else
            {
                phaseAorB = 2; // The B side channels.
            }
            return phaseAorB;
        }
        protected override PWChannelType GetTypeFromControl(Object control)
        {
            // cmb_n_Channel is decided by the NA capability; every other control, cmb_M_Channel
            // included, falls through to the torque choice from MA.
            Int32 NA = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.SupportedChannelType_NA);
            if ((control == cmb_n_Channel) && (NA > 0))
            {
                return PWChannelType.Speed;
            }
            else if (control == cmb_n_Channel)
            {
                return PWChannelType.LinearSpeed;
            }

            Int32 MA = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.SupportedChannelType_MA);
            if (MA > 0)
            {
                return PWChannelType.Torque;
            }
            else
            {
                return PWChannelType.TorqueLoad;
            }
        }
        /// <summary>
        /// Listen to measurement methods PropertyChanged events... Let's update the UI if something changes.
        /// </summary>
        /// <param name="sender">Always the Measurement Method</param>
        /// <param name="e">PropertyName = Property that has changed...</param>
        protected override void NotifyMeasurementMethodProperty_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // The case strings must match the property names the measurement method raises. A side
            // change also moves the combos, so it relays out and repaints; other names go to the
            // base class.
            switch (e.PropertyName)
            {
                case "MeasureAtA":
                    SetSelectedMeasureAtUI(cmbMeasureAt, MeasureAtA);
                    PositionLabels();
                    this.Invalidate();
                    break;
                case "SpeedRatio":
                    SetRatioUI(txtSpeedRatio, SpeedRatio);
                    break;
                case "EfficiencyRatio":
                    SetRatioUI(txtEfficiencyRatio, EfficiencyRatio);
                    break;
                default:
                    base.NotifyMeasurementMethodProperty_PropertyChanged(sender, e);
                    break;
            }
        }
        private void SetSelectedMeasureAtUI(ComboBox comboTransducersMode, Boolean measureAtA)
        {
            this.InvokeOnUI
            (() =>
            {
                // Items of any other type are skipped and no break is taken, so the last match
                // wins; with the two items added in the constructor exactly one matches. If none
                // match, the selection is left as it was.
                foreach (var item in comboTransducersMode.Items)
                {
                    var setting = item as ComboBoxBooleanFormatter;
                    if (setting == null)
                        continue;
                    if (setting.Value == measureAtA)
                        comboTransducersMode.SelectedItem = item;
                }
            });
        }
        #endregion ... Class Overrides ...
        // =====================================================================
        #region --- Private Variables ---
        private Int32 ImageLeft
        {
            get
            {
                // Horizontally centred image: Width 400 and a 100-pixel image give a left edge of
                // 150.
                Image image = Resources.IMG_MECH_GEARBOX;

                Int32 horizontalCenter = this.Width / 2;

                return (horizontalCenter - (image.Width / 2));
            }
        }
        private Int32 ImageHeight
        {
            get
            {
                Image image = Resources.IMG_MECH_GEARBOX;
                // PositionLabels uses half of this as the gap between the rows and verticalCenter.
                return image.Height;
            }
        }
        private void DrawMeasurementMethod(Graphics graphics)
        {
            Image image = Resources.IMG_MECH_GEARBOX;

            Int32 left = ImageLeft;
            Int32 top = 0;
            // Equals verticalCenter minus half the image height in PositionLabels, give or take a
            // pixel from integer division, so the M and n rows frame the image.
            top = (this.Height - image.Height - tableLayoutPanel1.Height) / 2;

            Rectangle imageRectangle = new Rectangle(left, top, image.Width, image.Height);
            graphics.DrawImage(image, imageRectangle);

            return;
        }
        private void SetRatioUI(TextBox textBox, Double ratio)
        {
            // The ratio getters return NaN when the method is not a gearbox one, and that value is
            // passed to the formatter as is.
            this.InvokeOnUI((Action)(() => {
                if (textBox == null)
                    return;
                textBox.Text = Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringDecAccTrimmed(ratio, 20, string.Empty).Trim();
            }));
        }
        /// <summary>
        /// Every subscription here must have a matching removal in UnhookUI.
        /// </summary>
        private void HookUI()
        {
            HookComboBox(cmb_M_Channel);
            HookComboBox(cmb_n_Channel);
            // SelectionChangeCommitted fires only on a user choice, not when
            // SetSelectedMeasureAtUI assigns SelectedItem, so refreshing from PropertyChanged does
            // not write back.
            cmbMeasureAt.SelectionChangeCommitted += cmbMeasureAt_SelectionChangeCommitted;
            // Validated rather than TextChanged, so a ratio is stored once when editing ends
            // instead of on every keystroke.
            txtSpeedRatio.Validated += SpeedRatio_Validated;
            txtEfficiencyRatio.Validated += EfficiencyRatio_Validated;
        }
        private void UnhookUI()
        {
            UnhookComboBox(cmb_M_Channel);
            UnhookComboBox(cmb_n_Channel);
            cmbMeasureAt.SelectionChangeCommitted -= cmbMeasureAt_SelectionChangeCommitted;
            txtSpeedRatio.Validated -= SpeedRatio_Validated;
            txtEfficiencyRatio.Validated -= EfficiencyRatio_Validated;
        }
        #endregion
        // =====================================================================
        #region --- Private Properties ---
        private Boolean MeasureAtA
        {
            get
            {
                // If the method is not a gearbox one, the getter reports false (side B, which
                // PositionLabels then uses) and the setter ignores the value.
                IPWGearboxMeasurementMethod gearboxMM = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gearboxMM == null)
                    return false;
                else
                    return gearboxMM.MeasureAtA;
            }
            set
            {
                IPWGearboxMeasurementMethod gearboxMM = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gearboxMM == null)
                    return;
                gearboxMM.MeasureAtA = value;
            }
        }
        private Double SpeedRatio
        {
            get
            {
                // If the method is not a gearbox one, the getter returns NaN and the setter does
                // nothing.
                IPWGearboxMeasurementMethod gearboxMM = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gearboxMM == null)
                    return Double.NaN;
                else
                    return gearboxMM.SpeedRatio;
            }
            set
            {
                IPWGearboxMeasurementMethod gearboxMM = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gearboxMM == null)
                    return;
                gearboxMM.SpeedRatio = value;
            }
        }
        private Double EfficiencyRatio
        {
            get
            {
                // Same rule as SpeedRatio: NaN when the method is not a gearbox one, and writes
                // are dropped.
                IPWGearboxMeasurementMethod gearboxMM = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gearboxMM == null)
                    return Double.NaN;
                else
                    return gearboxMM.EfficiencyRatio;
            }
            set
            {
                IPWGearboxMeasurementMethod gearboxMM = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gearboxMM == null)
                    return;
                gearboxMM.EfficiencyRatio = value;
            }
        }
        #endregion
        // =====================================================================
        #region --- Private Event Handlers ---
        private void cmbMeasureAt_SelectionChangeCommitted(object sender, EventArgs e)
        { 
            // Null when nothing is selected; the measurement method is then left unchanged.
            var measureAt = cmbMeasureAt.SelectedItem as ComboBoxBooleanFormatter;
            if (measureAt == null)
                return;
            MeasureAtA = measureAt.Value;
        }
        private void SpeedRatio_Validated(object sender, EventArgs e)
        {
            var sourceTextBox = sender as TextBox;
            if (sourceTextBox == null)
                return;
            // A NaN result is replaced by 1.0 before storing; the text box is not rewritten here
            // and only changes if a SpeedRatio notification comes back.
            var value = Perception.Core.Conversion.FloatingPoint.ConvertStringToDouble(sourceTextBox.Text);
            if (Double.IsNaN(value))
                value = 1.0;
            SpeedRatio = value;
        }
        private void EfficiencyRatio_Validated(object sender, EventArgs e)
        {
            var sourceTextBox = sender as TextBox;
            if (sourceTextBox == null)
                return;
            // Same NaN-to-1.0 substitution as SpeedRatio_Validated, applied to the efficiency
            // ratio.
            var value = Perception.Core.Conversion.FloatingPoint.ConvertStringToDouble(sourceTextBox.Text);
            if (Double.IsNaN(value))
                value = 1.0;
            EfficiencyRatio = value;
        }
        private void OnDisposed(Object sender, EventArgs e)
        {
            // Detaches the handlers attached by HookUI in the constructor.
            UnhookUI();
        }
        #endregion 
        // =====================================================================
        #region --- Designer ---
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1, so disposing it releases the tooltip.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer-generated; sizes, positions and texts come from the resource file through
        /// ApplyResources, and the later constructor code overrides colours that are set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GearboxMM_UserControl));
            this.lbl_M_A = new System.Windows.Forms.Label();
            this.lbl_n_A = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbl_n_B = new System.Windows.Forms.Label();
            this.lbl_M_B = new System.Windows.Forms.Label();
            this.cmb_n_Channel = new ComboBox_AutoDropDownWidth();
            this.cmb_M_Channel = new ComboBox_AutoDropDownWidth();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblMeasureAt = new System.Windows.Forms.Label();
            this.lblEfficiencyRatio = new System.Windows.Forms.Label();
            this.lblSpeedRatio = new System.Windows.Forms.Label();
            this.cmbMeasureAt = new System.Windows.Forms.ComboBox();
            this.txtSpeedRatio = new System.Windows.Forms.TextBox();
            this.txtEfficiencyRatio = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl_M_A
            // 
            resources.ApplyResources(this.lbl_M_A, "lbl_M_A");
            this.lbl_M_A.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_M_A.Name = "lbl_M_A";
            // 
            // lbl_n_A
            // 
            resources.ApplyResources(this.lbl_n_A, "lbl_n_A");
            this.lbl_n_A.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_n_A.Name = "lbl_n_A";
            // 
            // lbl_n_B
            // 
            resources.ApplyResources(this.lbl_n_B, "lbl_n_B");
            this.lbl_n_B.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_n_B.Name = "lbl_n_B";
            // 
            // lbl_M_B
            // 
            resources.ApplyResources(this.lbl_M_B, "lbl_M_B");
            this.lbl_M_B.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_M_B.Name = "lbl_M_B";
            // 
            // cmb_n_Channel
            // 
            resources.ApplyResources(this.cmb_n_Channel, "cmb_n_Channel");
            this.cmb_n_Channel.Name = "cmb_n_Channel";
            // 
            // cmb_M_Channel
            // 
            resources.ApplyResources(this.cmb_M_Channel, "cmb_M_Channel");
            this.cmb_M_Channel.Name = "cmb_M_Channel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.lblMeasureAt, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblEfficiencyRatio, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblSpeedRatio, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cmbMeasureAt, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtSpeedRatio, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txtEfficiencyRatio, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // lblMeasureAt
            // 
            this.lblMeasureAt.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblMeasureAt, "lblMeasureAt");
            this.lblMeasureAt.Name = "lblMeasureAt";
            // 
            // lblEfficiencyRatio
            // 
            this.lblEfficiencyRatio.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblEfficiencyRatio, "lblEfficiencyRatio");
            this.lblEfficiencyRatio.Name = "lblEfficiencyRatio";
            // 
            // lblSpeedRatio
            // 
            this.lblSpeedRatio.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblSpeedRatio, "lblSpeedRatio");
            this.lblSpeedRatio.Name = "lblSpeedRatio";
            // 
            // cmbMeasureAt
            // 
            resources.ApplyResources(this.cmbMeasureAt, "cmbMeasureAt");
            this.cmbMeasureAt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMeasureAt.FormattingEnabled = true;
            this.cmbMeasureAt.Name = "cmbMeasureAt";
            // 
            // txtSpeedRatio
            // 
            resources.ApplyResources(this.txtSpeedRatio, "txtSpeedRatio");
            this.txtSpeedRatio.Name = "txtSpeedRatio";
            // 
            // txtEfficiencyRatio
            // 
            resources.ApplyResources(this.txtEfficiencyRatio, "txtEfficiencyRatio");
            this.txtEfficiencyRatio.Name = "txtEfficiencyRatio";
            // 
            // GearboxMM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lbl_n_B);
            this.Controls.Add(this.lbl_M_B);
            this.Controls.Add(this.cmb_n_Channel);
            this.Controls.Add(this.lbl_n_A);
            this.Controls.Add(this.cmb_M_Channel);
            this.Controls.Add(this.lbl_M_A);
            this.Name = "GearboxMM_UserControl";
            resources.ApplyResources(this, "$this");
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        // =====================================================================
    }
    // =========================================================================
    // ... Additonal Object Used in various combo boxes....
    // =========================================================================
    /// <summary>
    /// Pairs a boolean value with its user friendly display text.
    /// </summary>
    internal class ComboBoxBooleanFormatter
    {
        #region --- Constructor ---
        /// <summary>
        /// Used as a combo item; the combo shows its text through ToString.
        /// </summary>
        public ComboBoxBooleanFormatter(Boolean value, String userFriendlyText)
        {
            Value = value;
            UserFriendlyText = userFriendlyText;
        }
        #endregion
        #region --- Properties ---
        /// <summary>
        /// Value is the flag compared by SetSelectedMeasureAtUI; the display text cannot change
        /// after construction.
        /// </summary>
        internal Boolean Value { get; set; }
        internal String UserFriendlyText { get; private set; }
        #endregion
        #region --- Object Overrides ---
        public override string ToString()
        {
            // cmbMeasureAt sets no DisplayMember, so this text is what appears in the list.
            return UserFriendlyText;
        }
        #endregion
    }
    // =========================================================================
    /// <summary>
    /// Changes colour of UI when mouse enters
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal class HoverLabel : Label
    {
        /// <summary>
        /// True while the mouse is over the label; it switches the BackColor getter.
        /// </summary>
        Boolean m_bEntered = false;

        /// <summary>
        /// Gets or sets the color when the mouse hovers over the label.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color HoverColor { get; set; }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            m_bEntered = true;
            // Repaint so the getter's hover colour is drawn straight away.
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            m_bEntered = false;
            // Repaint so the stored colour returns once the mouse leaves.
            Invalidate();
        }

        public override Color BackColor
        {
            get
            {
                // While hovered, HoverColor is reported; the setter always writes to the base, so
                // a colour set during hover shows only after the mouse leaves.
                if (m_bEntered)
                    return HoverColor;
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }
    }
}
