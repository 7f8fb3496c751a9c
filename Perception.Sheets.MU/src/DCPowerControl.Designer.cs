using System;
using System.Windows.Forms;
using System.Drawing;

namespace Perception.Sheets.MU
{
  public partial class DCPowerControl : System.Windows.Forms.UserControl
	{
    /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}



    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      this.lbl_DC_Power = new System.Windows.Forms.Label();
      this.grpBx_DC_UsedHardware = new System.Windows.Forms.GroupBox();
      this.muFc = new Perception.Sheets.MU.muNumInput();
      this.muSel_DCRecorder = new Perception.Sheets.MU.muSelectionInput();
      this.grpBx_DC_Voltage = new System.Windows.Forms.GroupBox();
      this.muVoltageRangeSelection = new Perception.Sheets.MU.muRangeSelection();
      this.muSel_VoltageProbe = new Perception.Sheets.MU.muSelectionInput();
      this.muSel_DCVoltageMethode = new Perception.Sheets.MU.muSelectionInput();
      this.grpBx_DC_ProbeSettings = new System.Windows.Forms.GroupBox();
      this.rangeVoltage = new Perception.Sheets.MU.muRangeControl();
      this.grpBx_DC_Current = new System.Windows.Forms.GroupBox();
      this.muCurrentRangeSelection = new Perception.Sheets.MU.muRangeSelection();
      this.pnl_CT_Information = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this.numDCTimeCT1 = new Perception.Sheets.MU.muNumInput();
      this.numDCTimeCT1TextBox = new Perception.Sheets.MU.TypeDelayTextBox(this.components);
      this.muSel_HBR = new Perception.Sheets.MU.muSelectionInput();
      this.muSel_DC_CT = new Perception.Sheets.MU.muSelectionInput();
      this.muSel_DCCurrentMethode = new Perception.Sheets.MU.muSelectionInput();
      this.rangeCurrent = new Perception.Sheets.MU.muRangeControl();
      this.grpBx_DC_InputSignals = new System.Windows.Forms.GroupBox();
      this.numDCIin = new Perception.Sheets.MU.muNumInput();
      this.numDCUin = new Perception.Sheets.MU.muNumInput();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.timer_DCHighlightGroupBox = new System.Windows.Forms.Timer(this.components);
      this.timer_DC_ProcessErrorCountDown = new System.Windows.Forms.Timer(this.components);
      this.timer_DC_ProcessDone = new System.Windows.Forms.Timer(this.components);
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.muCalculatePanel1 = new Perception.Sheets.MU.muCalculatePanel();
      this.temperatureControl1 = new Perception.Sheets.MU.TemperatureControl();
      this.grpBx_DC_UsedHardware.SuspendLayout();
      this.grpBx_DC_Voltage.SuspendLayout();
      this.grpBx_DC_Current.SuspendLayout();
      this.pnl_CT_Information.SuspendLayout();
      this.numDCTimeCT1.SuspendLayout();
      this.grpBx_DC_InputSignals.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbl_DC_Power
      // 
      this.lbl_DC_Power.BackColor = System.Drawing.Color.Transparent;
      this.lbl_DC_Power.Dock = System.Windows.Forms.DockStyle.Top;
      this.lbl_DC_Power.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.lbl_DC_Power.Location = new System.Drawing.Point(0, 0);
      this.lbl_DC_Power.Margin = new System.Windows.Forms.Padding(0);
      this.lbl_DC_Power.Name = "lbl_DC_Power";
      this.lbl_DC_Power.Size = new System.Drawing.Size(559, 22);
      this.lbl_DC_Power.TabIndex = 0;
      this.lbl_DC_Power.Text = "DC Power";
      this.lbl_DC_Power.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // grpBx_DC_UsedHardware
      // 
      this.grpBx_DC_UsedHardware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grpBx_DC_UsedHardware.Controls.Add(this.muFc);
      this.grpBx_DC_UsedHardware.Controls.Add(this.muSel_DCRecorder);
      this.grpBx_DC_UsedHardware.Location = new System.Drawing.Point(7, 25);
      this.grpBx_DC_UsedHardware.Name = "grpBx_DC_UsedHardware";
      this.grpBx_DC_UsedHardware.Size = new System.Drawing.Size(544, 101);
      this.grpBx_DC_UsedHardware.TabIndex = 1;
      this.grpBx_DC_UsedHardware.TabStop = false;
      this.grpBx_DC_UsedHardware.Text = "Used Recorder";
      // 
      // muFc
      // 
      this.muFc.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
      this.muFc.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
      this.muFc.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
      this.muFc.DefaultValue = 500000;
      this.muFc.Delay = 1800;
      this.muFc.DoubleValue = 500000;
      this.muFc.Left_OutputValue = 129;
      this.muFc.Location = new System.Drawing.Point(6, 73);
      this.muFc.Name = "muFc";
      this.muFc.Size = new System.Drawing.Size(233, 20);
      this.muFc.TabIndex = 1;
      this.muFc.ToolTip = "Enter the cutoff frequency of the used recorder, use 500kHz in case of a wide-band" +
          " filter";
      this.toolTip1.SetToolTip(this.muFc, "The cutt-off frequency of the used filter");
      this.muFc.Unit = "Hz";
      this.muFc.VariableName = "Measurement bandwidth:";
      this.muFc.Width_OutputValue = 40;
      this.muFc.onValueChanged += new System.EventHandler(this.muFc_onValueChanged);
      // 
      // muSel_DCRecorder
      // 
      this.muSel_DCRecorder.DisplayMember = "Name";
      this.muSel_DCRecorder.EnableQuestionmarkButton = false;
      this.muSel_DCRecorder.Location = new System.Drawing.Point(8, 19);
      this.muSel_DCRecorder.Name = "muSel_DCRecorder";
      this.muSel_DCRecorder.SelectedIndex = -1;
      this.muSel_DCRecorder.SelectedItem = null;
      this.muSel_DCRecorder.Size = new System.Drawing.Size(189, 21);
      this.muSel_DCRecorder.TabIndex = 0;
      this.muSel_DCRecorder.ToolTip = "Select the type of recorder";
      this.toolTip1.SetToolTip(this.muSel_DCRecorder, "Select the used recorder");
      this.muSel_DCRecorder.VariableName = "&Recorder:";
      this.muSel_DCRecorder.SelectedItemChanged += new System.EventHandler(this.muSel_DCRecorder_SelectedItemChanged);
      this.muSel_DCRecorder.OnReset += new System.EventHandler(this.muSel_DCRecorder_OnReset);
      // 
      // grpBx_DC_Voltage
      // 
      this.grpBx_DC_Voltage.Controls.Add(this.muVoltageRangeSelection);
      this.grpBx_DC_Voltage.Controls.Add(this.muSel_VoltageProbe);
      this.grpBx_DC_Voltage.Controls.Add(this.muSel_DCVoltageMethode);
      this.grpBx_DC_Voltage.Controls.Add(this.grpBx_DC_ProbeSettings);
      this.grpBx_DC_Voltage.Controls.Add(this.rangeVoltage);
      this.grpBx_DC_Voltage.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpBx_DC_Voltage.Location = new System.Drawing.Point(3, 3);
      this.grpBx_DC_Voltage.Name = "grpBx_DC_Voltage";
      this.grpBx_DC_Voltage.Size = new System.Drawing.Size(269, 313);
      this.grpBx_DC_Voltage.TabIndex = 0;
      this.grpBx_DC_Voltage.TabStop = false;
      this.grpBx_DC_Voltage.Text = "Voltage";
      // 
      // muVoltageRangeSelection
      // 
      this.muVoltageRangeSelection.Location = new System.Drawing.Point(7, 46);
      this.muVoltageRangeSelection.Name = "muVoltageRangeSelection";
      this.muVoltageRangeSelection.RadioLeftPosition = 64;
      this.muVoltageRangeSelection.Size = new System.Drawing.Size(167, 39);
      this.muVoltageRangeSelection.TabIndex = 1;
      this.muVoltageRangeSelection.SelectionChanged += new System.EventHandler(this.SelectVoltageRange_CheckedChanged);
      // 
      // muSel_VoltageProbe
      // 
      this.muSel_VoltageProbe.EnableQuestionmarkButton = false;
      this.muSel_VoltageProbe.Location = new System.Drawing.Point(7, 138);
      this.muSel_VoltageProbe.Name = "muSel_VoltageProbe";
      this.muSel_VoltageProbe.SelectedIndex = -1;
      this.muSel_VoltageProbe.SelectedItem = null;
      this.muSel_VoltageProbe.Size = new System.Drawing.Size(189, 21);
      this.muSel_VoltageProbe.TabIndex = 3;
      this.muSel_VoltageProbe.ToolTip = "Select the DC voltage probe";
      this.muSel_VoltageProbe.VariableName = "&Probe:";
      this.muSel_VoltageProbe.SelectedItemChanged += new System.EventHandler(this.muSel_VoltageProbe_SelectedItemChanged);
      this.muSel_VoltageProbe.VisibleChanged += new System.EventHandler(this.muSel_VoltageProbe_VisibleChanged);
      // 
      // muSel_DCVoltageMethode
      // 
      this.muSel_DCVoltageMethode.EnableQuestionmarkButton = false;
      this.muSel_DCVoltageMethode.Location = new System.Drawing.Point(7, 19);
      this.muSel_DCVoltageMethode.Name = "muSel_DCVoltageMethode";
      this.muSel_DCVoltageMethode.SelectedIndex = -1;
      this.muSel_DCVoltageMethode.SelectedItem = null;
      this.muSel_DCVoltageMethode.ShowQuestionmarkButton = false;
      this.muSel_DCVoltageMethode.Size = new System.Drawing.Size(189, 21);
      this.muSel_DCVoltageMethode.TabIndex = 0;
      this.muSel_DCVoltageMethode.ToolTip = "Select the method used to measure the DC voltage input";
      this.muSel_DCVoltageMethode.VariableName = "&Method:";
      this.muSel_DCVoltageMethode.SelectedItemChanged += new System.EventHandler(this.muSel_DCVoltageMethode_SelectedItemChanged);
      this.muSel_DCVoltageMethode.OnReset += new System.EventHandler(this.muSel_DCVoltageMethode_OnReset);
      // 
      // grpBx_DC_ProbeSettings
      // 
      this.grpBx_DC_ProbeSettings.Location = new System.Drawing.Point(79, 196);
      this.grpBx_DC_ProbeSettings.Name = "grpBx_DC_ProbeSettings";
      this.grpBx_DC_ProbeSettings.Size = new System.Drawing.Size(112, 64);
      this.grpBx_DC_ProbeSettings.TabIndex = 4;
      this.grpBx_DC_ProbeSettings.TabStop = false;
      this.grpBx_DC_ProbeSettings.Text = "Probe settings";
      this.grpBx_DC_ProbeSettings.VisibleChanged += new System.EventHandler(this.grpBx_DC_ProbeSettings_VisibleChanged);
      // 
      // rangeVoltage
      // 
      this.rangeVoltage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.rangeVoltage.FactorBurden = 1;
      this.rangeVoltage.FactorCT = 1;
      this.rangeVoltage.Left_OutputValue = 65;
      this.rangeVoltage.Location = new System.Drawing.Point(7, 90);
      this.rangeVoltage.Margin = new System.Windows.Forms.Padding(0);
      this.rangeVoltage.MinimumSize = new System.Drawing.Size(174, 0);
      this.rangeVoltage.Name = "rangeVoltage";
      this.rangeVoltage.RangeForeColor = System.Drawing.Color.Red;
      this.rangeVoltage.SelectedIndex = -1;
      this.rangeVoltage.SelectedItem = null;
      this.rangeVoltage.Size = new System.Drawing.Size(255, 43);
      this.rangeVoltage.TabIndex = 2;
      this.rangeVoltage.ToolTip = "The used range of the DC voltage channel";
      this.rangeVoltage.ToolTipPrimary = "The range at the input of the devider";
      this.rangeVoltage.ToolTipSecondary = "The range at the input of the recorder";
      this.rangeVoltage.Units = "";
      this.rangeVoltage.Sign = "";
      this.rangeVoltage.Width_OutputValue = 103;
      this.rangeVoltage.OnValueChanged += new System.EventHandler(this.rangeVoltage_OnValueChanged);
      // 
      // grpBx_DC_Current
      // 
      this.grpBx_DC_Current.Controls.Add(this.muCurrentRangeSelection);
      this.grpBx_DC_Current.Controls.Add(this.pnl_CT_Information);
      this.grpBx_DC_Current.Controls.Add(this.muSel_HBR);
      this.grpBx_DC_Current.Controls.Add(this.muSel_DC_CT);
      this.grpBx_DC_Current.Controls.Add(this.muSel_DCCurrentMethode);
      this.grpBx_DC_Current.Controls.Add(this.rangeCurrent);
      this.grpBx_DC_Current.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpBx_DC_Current.Location = new System.Drawing.Point(278, 3);
      this.grpBx_DC_Current.Name = "grpBx_DC_Current";
      this.grpBx_DC_Current.Size = new System.Drawing.Size(269, 313);
      this.grpBx_DC_Current.TabIndex = 1;
      this.grpBx_DC_Current.TabStop = false;
      this.grpBx_DC_Current.Text = "Current";
      // 
      // muCurrentRangeSelection
      // 
      this.muCurrentRangeSelection.Location = new System.Drawing.Point(7, 46);
      this.muCurrentRangeSelection.Name = "muCurrentRangeSelection";
      this.muCurrentRangeSelection.RadioLeftPosition = 64;
      this.muCurrentRangeSelection.Size = new System.Drawing.Size(167, 39);
      this.muCurrentRangeSelection.TabIndex = 1;
      this.muCurrentRangeSelection.SelectionChanged += new System.EventHandler(this.SelectCurrentRange_CheckedChanged);
      // 
      // pnl_CT_Information
      // 
      this.pnl_CT_Information.Controls.Add(this.label1);
      this.pnl_CT_Information.Controls.Add(this.numDCTimeCT1);
      this.pnl_CT_Information.Location = new System.Drawing.Point(7, 196);
      this.pnl_CT_Information.Name = "pnl_CT_Information";
      this.pnl_CT_Information.Size = new System.Drawing.Size(188, 88);
      this.pnl_CT_Information.TabIndex = 5;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(165, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Elapsed time since last calibration";
      // 
      // numDCTimeCT1
      // 
      this.numDCTimeCT1.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
      this.numDCTimeCT1.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
      this.numDCTimeCT1.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
      this.numDCTimeCT1.Controls.Add(this.numDCTimeCT1TextBox);
      this.numDCTimeCT1.DefaultValue = 12;
      this.numDCTimeCT1.Delay = 1800;
      this.numDCTimeCT1.Left_OutputValue = 30;
      this.numDCTimeCT1.Location = new System.Drawing.Point(60, 32);
      this.numDCTimeCT1.Name = "numDCTimeCT1";
      this.numDCTimeCT1.Size = new System.Drawing.Size(107, 20);
      this.numDCTimeCT1.TabIndex = 1;
      this.numDCTimeCT1.ToolTip = "Enter the number of months elapsed since the last calibration for the CT used at" +
          " the first phase";
      this.numDCTimeCT1.Unit = "Months";
      this.numDCTimeCT1.VariableName = "CT:";
      this.numDCTimeCT1.Width_OutputValue = 25;
      this.numDCTimeCT1.onValueChanged += new System.EventHandler(this.numDCTimeCT1_onValueChanged);
      // 
      // numDCTimeCT1TextBox
      // 
      this.numDCTimeCT1TextBox.Delay = 800;
      this.numDCTimeCT1TextBox.Location = new System.Drawing.Point(30, 0);
      this.numDCTimeCT1TextBox.Name = "numDCTimeCT1TextBox";
      this.numDCTimeCT1TextBox.Size = new System.Drawing.Size(25, 20);
      this.numDCTimeCT1TextBox.TabIndex = 0;
      this.numDCTimeCT1TextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // muSel_HBR
      // 
      this.muSel_HBR.EnableQuestionmarkButton = false;
      this.muSel_HBR.Location = new System.Drawing.Point(7, 138);
      this.muSel_HBR.Name = "muSel_HBR";
      this.muSel_HBR.SelectedIndex = -1;
      this.muSel_HBR.SelectedItem = null;
      this.muSel_HBR.Size = new System.Drawing.Size(189, 21);
      this.muSel_HBR.TabIndex = 3;
      this.muSel_HBR.ToolTip = "Select the DC current burden resistor";
      this.muSel_HBR.VariableName = "&HBR:";
      this.muSel_HBR.SelectedItemChanged += new System.EventHandler(this.muSel_HBR_SelectedItemChanged);
      this.muSel_HBR.OnReset += new System.EventHandler(this.muSel_HBR_OnReset);
      this.muSel_HBR.VisibleChanged += new System.EventHandler(this.muSel_HBR_VisibleChanged);
      // 
      // muSel_DC_CT
      // 
      this.muSel_DC_CT.EnableQuestionmarkButton = false;
      this.muSel_DC_CT.Location = new System.Drawing.Point(7, 165);
      this.muSel_DC_CT.Name = "muSel_DC_CT";
      this.muSel_DC_CT.SelectedIndex = -1;
      this.muSel_DC_CT.SelectedItem = null;
      this.muSel_DC_CT.Size = new System.Drawing.Size(189, 21);
      this.muSel_DC_CT.TabIndex = 4;
      this.muSel_DC_CT.ToolTip = "Select the DC current CT (current transducer)";
      this.muSel_DC_CT.VariableName = "&CT:";
      this.muSel_DC_CT.SelectedItemChanged += new System.EventHandler(this.muSel_DC_CT_SelectedItemChanged);
      this.muSel_DC_CT.VisibleChanged += new System.EventHandler(this.muSel_DC_CT_VisibleChanged);
      // 
      // muSel_DCCurrentMethode
      // 
      this.muSel_DCCurrentMethode.EnableQuestionmarkButton = false;
      this.muSel_DCCurrentMethode.Location = new System.Drawing.Point(7, 19);
      this.muSel_DCCurrentMethode.Name = "muSel_DCCurrentMethode";
      this.muSel_DCCurrentMethode.SelectedIndex = -1;
      this.muSel_DCCurrentMethode.SelectedItem = null;
      this.muSel_DCCurrentMethode.ShowQuestionmarkButton = false;
      this.muSel_DCCurrentMethode.Size = new System.Drawing.Size(189, 21);
      this.muSel_DCCurrentMethode.TabIndex = 0;
      this.muSel_DCCurrentMethode.ToolTip = "Select the method used to measure the DC current input";
      this.muSel_DCCurrentMethode.VariableName = "&Method:";
      this.muSel_DCCurrentMethode.SelectedItemChanged += new System.EventHandler(this.muSel_DCCurrentMethode_SelectedItemChanged);
      // 
      // rangeCurrent
      // 
      this.rangeCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.rangeCurrent.FactorBurden = 1;
      this.rangeCurrent.FactorCT = 1;
      this.rangeCurrent.Left_OutputValue = 64;
      this.rangeCurrent.Location = new System.Drawing.Point(7, 90);
      this.rangeCurrent.Margin = new System.Windows.Forms.Padding(0);
      this.rangeCurrent.MinimumSize = new System.Drawing.Size(174, 0);
      this.rangeCurrent.Name = "rangeCurrent";
      this.rangeCurrent.RangeForeColor = System.Drawing.Color.Red;
      this.rangeCurrent.SelectedIndex = -1;
      this.rangeCurrent.SelectedItem = null;
      this.rangeCurrent.Size = new System.Drawing.Size(255, 43);
      this.rangeCurrent.TabIndex = 2;
      this.rangeCurrent.ToolTip = "The used range of the DC current channel";
      this.rangeCurrent.ToolTipPrimary = "The primary range resulting from a combination of selected sensors";
      this.rangeCurrent.ToolTipSecondary = "The range at the input of the recorder";
      this.rangeCurrent.Units = "";
      this.rangeCurrent.Sign = "";
      this.rangeCurrent.Width_OutputValue = 103;
      this.rangeCurrent.OnValueChanged += new System.EventHandler(this.rangeCurrent_OnValueChanged);
      // 
      // grpBx_DC_InputSignals
      // 
      this.grpBx_DC_InputSignals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grpBx_DC_InputSignals.Controls.Add(this.numDCIin);
      this.grpBx_DC_InputSignals.Controls.Add(this.numDCUin);
      this.grpBx_DC_InputSignals.Location = new System.Drawing.Point(7, 489);
      this.grpBx_DC_InputSignals.Name = "grpBx_DC_InputSignals";
      this.grpBx_DC_InputSignals.Size = new System.Drawing.Size(544, 160);
      this.grpBx_DC_InputSignals.TabIndex = 4;
      this.grpBx_DC_InputSignals.TabStop = false;
      this.grpBx_DC_InputSignals.Text = "Input Signals";
      // 
      // numDCIin
      // 
      this.numDCIin.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
      this.numDCIin.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
      this.numDCIin.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
      this.numDCIin.DefaultValue = 180;
      this.numDCIin.Delay = 1800;
      this.numDCIin.Location = new System.Drawing.Point(6, 45);
      this.numDCIin.Name = "numDCIin";
      this.numDCIin.Size = new System.Drawing.Size(160, 20);
      this.numDCIin.TabIndex = 1;
      this.numDCIin.ToolTip = "Enter the value of the DC operating current";
      this.toolTip1.SetToolTip(this.numDCIin, "The input current level");
      this.numDCIin.Unit = "A";
      this.numDCIin.VariableName = "I_in:";
      this.numDCIin.Width_OutputValue = 70;
      this.numDCIin.onValueChanged += new System.EventHandler(this.numDCIin_onValueChanged);
      this.numDCIin.onGetDefaultValue += new Perception.Sheets.MU.muNumInput.GetDefaultValueEventHandler(this.numDCIin_onGetDefaultValue);
      // 
      // numDCUin
      // 
      this.numDCUin.ColorInvalidNumericalEntry = System.Drawing.Color.Salmon;
      this.numDCUin.ColorUnacceptedEntry = System.Drawing.Color.LightYellow;
      this.numDCUin.ColorUnacceptedEntryLabel = System.Drawing.Color.Red;
      this.numDCUin.DefaultValue = 400;
      this.numDCUin.Delay = 1800;
      this.numDCUin.Location = new System.Drawing.Point(6, 19);
      this.numDCUin.Name = "numDCUin";
      this.numDCUin.Size = new System.Drawing.Size(160, 20);
      this.numDCUin.TabIndex = 0;
      this.numDCUin.ToolTip = "Enter the value of the DC operating voltage";
      this.toolTip1.SetToolTip(this.numDCUin, "The input voltage level");
      this.numDCUin.Unit = "V";
      this.numDCUin.VariableName = "U_in:";
      this.numDCUin.Width_OutputValue = 70;
      this.numDCUin.onValueChanged += new System.EventHandler(this.numDCUin_onValueChanged);
      this.numDCUin.onGetDefaultValue += new Perception.Sheets.MU.muNumInput.GetDefaultValueEventHandler(this.numDCUin_onGetDefaultValue);
      // 
      // timer_DCHighlightGroupBox
      // 
      this.timer_DCHighlightGroupBox.Interval = 3000;
      this.timer_DCHighlightGroupBox.Tick += new System.EventHandler(this.timer_DCHighlightGroupBox_Tick);
      // 
      // timer_DC_ProcessErrorCountDown
      // 
      this.timer_DC_ProcessErrorCountDown.Tick += new System.EventHandler(this.timer_DC_ProcessErrorCountDown_Tick);
      // 
      // timer_DC_ProcessDone
      // 
      this.timer_DC_ProcessDone.Interval = 5000;
      this.timer_DC_ProcessDone.Tick += new System.EventHandler(this.timer_DC_ProcessDone_Tick);
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.Controls.Add(this.grpBx_DC_Voltage, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.grpBx_DC_Current, 1, 0);
      this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 132);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 71.47335F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(550, 319);
      this.tableLayoutPanel1.TabIndex = 2;
      // 
      // muCalculatePanel1
      // 
      this.muCalculatePanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.muCalculatePanel1.Location = new System.Drawing.Point(7, 655);
      this.muCalculatePanel1.Name = "muCalculatePanel1";
      this.muCalculatePanel1.Size = new System.Drawing.Size(544, 208);
      this.muCalculatePanel1.TabIndex = 5;
      this.muCalculatePanel1.OnCalculationRequest += new System.EventHandler(this.muCalculatePanel1_OnCalculationRequest);
      // 
      // temperatureControl1
      // 
      this.temperatureControl1.LabelEntry = "Ambient:";
      this.temperatureControl1.Location = new System.Drawing.Point(9, 457);
      this.temperatureControl1.MaximumTemperatureValue = 200D;
      this.temperatureControl1.MinimumTemperaturValue = -273.15D;
      this.temperatureControl1.Name = "temperatureControl1";
      this.temperatureControl1.Size = new System.Drawing.Size(194, 27);
      this.temperatureControl1.TabIndex = 3;
      this.temperatureControl1.TemperatureForeColor = System.Drawing.SystemColors.ControlText;
      this.temperatureControl1.TemperatureFrom = 20D;
      this.temperatureControl1.TemperatureTo = 30D;
      this.temperatureControl1.ToolTip = "Enter the ambient temperature interval";
      this.temperatureControl1.onValueChanged += new System.EventHandler(this.temperatureControl1_onValueChanged);
      // 
      // DCPowerControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.muCalculatePanel1);
      this.Controls.Add(this.tableLayoutPanel1);
      this.Controls.Add(this.temperatureControl1);
      this.Controls.Add(this.grpBx_DC_InputSignals);
      this.Controls.Add(this.grpBx_DC_UsedHardware);
      this.Controls.Add(this.lbl_DC_Power);
      this.Name = "DCPowerControl";
      this.Size = new System.Drawing.Size(559, 866);
      this.Load += new System.EventHandler(this.Main_Load);
      this.grpBx_DC_UsedHardware.ResumeLayout(false);
      this.grpBx_DC_Voltage.ResumeLayout(false);
      this.grpBx_DC_Current.ResumeLayout(false);
      this.pnl_CT_Information.ResumeLayout(false);
      this.pnl_CT_Information.PerformLayout();
      this.numDCTimeCT1.ResumeLayout(false);
      this.numDCTimeCT1.PerformLayout();
      this.grpBx_DC_InputSignals.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);

      }



    #region - (Private) Componentes creados
		private System.Windows.Forms.Label lbl_DC_Power;
		private System.Windows.Forms.GroupBox grpBx_DC_UsedHardware;
		private System.Windows.Forms.GroupBox grpBx_DC_Voltage;
		private System.Windows.Forms.GroupBox grpBx_DC_Current;
    private System.Windows.Forms.GroupBox grpBx_DC_ProbeSettings;
    private System.Windows.Forms.GroupBox grpBx_DC_InputSignals;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Timer timer_DCHighlightGroupBox;
		private System.Windows.Forms.Timer timer_DC_ProcessErrorCountDown;
		private System.Windows.Forms.Timer timer_DC_ProcessDone;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Panel pnl_CT_Information;
		private Perception.Sheets.MU.TemperatureControl temperatureControl1;
		private Perception.Sheets.MU.muRangeControl rangeCurrent;
		private Perception.Sheets.MU.muRangeControl rangeVoltage;
    private TableLayoutPanel tableLayoutPanel1;
    private muCalculatePanel muCalculatePanel1;
    private muNumInput numDCUin;
    private muNumInput numDCIin;
    private muSelectionInput muSel_DCRecorder;
    private muSelectionInput muSel_DCVoltageMethode;
    private muSelectionInput muSel_DCCurrentMethode;
    private muSelectionInput muSel_DC_CT;
    private muSelectionInput muSel_HBR;
    private muSelectionInput muSel_VoltageProbe;
    private muNumInput muFc;
    private Perception.Sheets.MU.muNumInput numDCTimeCT1;
    private Perception.Sheets.MU.TypeDelayTextBox numDCTimeCT1TextBox;
    #endregion
    private muRangeSelection muVoltageRangeSelection;
    private muRangeSelection muCurrentRangeSelection;
    }//DCPowerControl
  }//Perception.Sheets.MU
