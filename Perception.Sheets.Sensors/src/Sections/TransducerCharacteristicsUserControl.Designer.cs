namespace Perception.Sheets.Sensors.Sections
{
    partial class TransducerCharacteristicsUserControl
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransducerCharacteristicsUserControl));
            this.hgbLin = new Perception.Controls.HeaderGroupBox();
            this.pnlLinearization = new System.Windows.Forms.Panel();
            this.CAN_Linearization = new Perception.Sheets.Sensors.Sections.Linearization.CAN_Linearization();
            this.hgbConversionSettings = new Perception.Controls.HeaderGroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pnlNominalValue = new System.Windows.Forms.Panel();
            this.lblUnitsMax = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tbMin = new System.Windows.Forms.TextBox();
            this.chkRMS = new System.Windows.Forms.CheckBox();
            this.lblNominalValue = new System.Windows.Forms.Label();
            this.tbMax = new System.Windows.Forms.TextBox();
            this.lblUnitsMin = new System.Windows.Forms.Label();
            this.lblLinearization = new System.Windows.Forms.Label();
            this.cmbLinearization = new System.Windows.Forms.ComboBox();
            this.lblPhysUnit = new System.Windows.Forms.Label();
            this.cmbUnits = new System.Windows.Forms.ComboBox();
            this.hgbTransducerSettings = new Perception.Controls.HeaderGroupBox();
            this.pnlTranducerSettings = new System.Windows.Forms.Panel();
            this.CAN_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.CAN_settings();
            this.ctrlCounter_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.Counter_settings();
            this.ctrlRPM_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.RPM_settings();
            this.ctrlCurrentProbeVout_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.CurrentProbeVout_settings();
            this.ctrlVoltageProbe_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.VoltageProbe_settings();
            this.ctrlCurrentProbeAout_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.CurrentProbeAout_settings();
            this.wiring_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.Wiring_settings();
            this.excitation_frequency_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.Excitation_Frequency_settings();
            this.excitation_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.Excitation_settings();
            this.resfront_settings = new Perception.Sheets.Sensors.Sections.Transducersettings.ResFront_settings();
            this.pnlModes = new System.Windows.Forms.Panel();
            this.lblSensorModesDescription = new System.Windows.Forms.Label();
            this.cmbSensorModes = new System.Windows.Forms.ComboBox();
            this.lblSensorMode = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.hgbLin.SuspendLayout();
            this.hgbConversionSettings.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlNominalValue.SuspendLayout();
            this.hgbTransducerSettings.SuspendLayout();
            this.pnlTranducerSettings.SuspendLayout();
            this.pnlModes.SuspendLayout();
            this.SuspendLayout();
            // 
            // hgbLin
            // 
            this.hgbLin.Controls.Add(this.pnlLinearization);
            this.hgbLin.Controls.Add(this.CAN_Linearization);
            resources.ApplyResources(this.hgbLin, "hgbLin");
            this.hgbLin.Name = "hgbLin";
            this.hgbLin.TabStop = false;
            // 
            // pnlLinearization
            // 
            resources.ApplyResources(this.pnlLinearization, "pnlLinearization");
            this.pnlLinearization.Name = "pnlLinearization";
            // 
            // CAN_Linearization
            // 
            resources.ApplyResources(this.CAN_Linearization, "CAN_Linearization");
            this.CAN_Linearization.BackColor = System.Drawing.SystemColors.Control;
            this.CAN_Linearization.Name = "CAN_Linearization";
            // 
            // hgbConversionSettings
            // 
            resources.ApplyResources(this.hgbConversionSettings, "hgbConversionSettings");
            this.hgbConversionSettings.Controls.Add(this.panel2);
            this.hgbConversionSettings.Name = "hgbConversionSettings";
            this.hgbConversionSettings.TabStop = false;
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.pnlNominalValue);
            this.panel2.Controls.Add(this.lblLinearization);
            this.panel2.Controls.Add(this.cmbLinearization);
            this.panel2.Controls.Add(this.lblPhysUnit);
            this.panel2.Controls.Add(this.cmbUnits);
            this.panel2.Name = "panel2";
            // 
            // pnlNominalValue
            // 
            resources.ApplyResources(this.pnlNominalValue, "pnlNominalValue");
            this.pnlNominalValue.Controls.Add(this.lblUnitsMax);
            this.pnlNominalValue.Controls.Add(this.label1);
            this.pnlNominalValue.Controls.Add(this.tbMin);
            this.pnlNominalValue.Controls.Add(this.chkRMS);
            this.pnlNominalValue.Controls.Add(this.lblNominalValue);
            this.pnlNominalValue.Controls.Add(this.tbMax);
            this.pnlNominalValue.Controls.Add(this.lblUnitsMin);
            this.pnlNominalValue.Name = "pnlNominalValue";
            // 
            // lblUnitsMax
            // 
            resources.ApplyResources(this.lblUnitsMax, "lblUnitsMax");
            this.lblUnitsMax.Name = "lblUnitsMax";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbMin
            // 
            resources.ApplyResources(this.tbMin, "tbMin");
            this.tbMin.Name = "tbMin";
            this.toolTip1.SetToolTip(this.tbMin, resources.GetString("tbMin.ToolTip"));
            this.tbMin.TextChanged += new System.EventHandler(this.tbMin_TextChanged);
            this.tbMin.Validating += new System.ComponentModel.CancelEventHandler(this.tbMin_Validating);
            // 
            // chkRMS
            // 
            resources.ApplyResources(this.chkRMS, "chkRMS");
            this.chkRMS.Name = "chkRMS";
            this.chkRMS.CheckedChanged += new System.EventHandler(this.chkRMS_CheckedChanged);
            // 
            // lblNominalValue
            // 
            resources.ApplyResources(this.lblNominalValue, "lblNominalValue");
            this.lblNominalValue.Name = "lblNominalValue";
            // 
            // tbMax
            // 
            resources.ApplyResources(this.tbMax, "tbMax");
            this.tbMax.Name = "tbMax";
            this.toolTip1.SetToolTip(this.tbMax, resources.GetString("tbMax.ToolTip"));
            this.tbMax.TextChanged += new System.EventHandler(this.tbNominalRange_TextChanged);
            this.tbMax.Validating += new System.ComponentModel.CancelEventHandler(this.tbNominalRange_Validating);
            // 
            // lblUnitsMin
            // 
            resources.ApplyResources(this.lblUnitsMin, "lblUnitsMin");
            this.lblUnitsMin.Name = "lblUnitsMin";
            // 
            // lblLinearization
            // 
            resources.ApplyResources(this.lblLinearization, "lblLinearization");
            this.lblLinearization.Name = "lblLinearization";
            // 
            // cmbLinearization
            // 
            this.cmbLinearization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLinearization.FormattingEnabled = true;
            resources.ApplyResources(this.cmbLinearization, "cmbLinearization");
            this.cmbLinearization.Name = "cmbLinearization";
            this.toolTip1.SetToolTip(this.cmbLinearization, resources.GetString("cmbLinearization.ToolTip"));
            this.cmbLinearization.SelectedIndexChanged += new System.EventHandler(this.cmbLinearization_SelectedIndexChanged);
            // 
            // lblPhysUnit
            // 
            resources.ApplyResources(this.lblPhysUnit, "lblPhysUnit");
            this.lblPhysUnit.Name = "lblPhysUnit";
            // 
            // cmbUnits
            // 
            this.cmbUnits.FormattingEnabled = true;
            resources.ApplyResources(this.cmbUnits, "cmbUnits");
            this.cmbUnits.Name = "cmbUnits";
            this.toolTip1.SetToolTip(this.cmbUnits, resources.GetString("cmbUnits.ToolTip"));
            this.cmbUnits.SelectedIndexChanged += new System.EventHandler(this.cmbUnits_TextUpdate);
            this.cmbUnits.TextUpdate += new System.EventHandler(this.cmbUnits_TextUpdate);
            this.cmbUnits.TextChanged += new System.EventHandler(this.cmbUnits_TextChanged);
            // 
            // hgbTransducerSettings
            // 
            resources.ApplyResources(this.hgbTransducerSettings, "hgbTransducerSettings");
            this.hgbTransducerSettings.Controls.Add(this.pnlTranducerSettings);
            this.hgbTransducerSettings.Name = "hgbTransducerSettings";
            this.hgbTransducerSettings.TabStop = false;
            // 
            // pnlTranducerSettings
            // 
            resources.ApplyResources(this.pnlTranducerSettings, "pnlTranducerSettings");
            this.pnlTranducerSettings.Controls.Add(this.CAN_settings);
            this.pnlTranducerSettings.Controls.Add(this.ctrlCounter_settings);
            this.pnlTranducerSettings.Controls.Add(this.ctrlRPM_settings);
            this.pnlTranducerSettings.Controls.Add(this.ctrlCurrentProbeVout_settings);
            this.pnlTranducerSettings.Controls.Add(this.ctrlVoltageProbe_settings);
            this.pnlTranducerSettings.Controls.Add(this.ctrlCurrentProbeAout_settings);
            this.pnlTranducerSettings.Controls.Add(this.wiring_settings);
            this.pnlTranducerSettings.Controls.Add(this.excitation_frequency_settings);
            this.pnlTranducerSettings.Controls.Add(this.excitation_settings);
            this.pnlTranducerSettings.Controls.Add(this.resfront_settings);
            this.pnlTranducerSettings.Controls.Add(this.pnlModes);
            this.pnlTranducerSettings.Name = "pnlTranducerSettings";
            // 
            // CAN_settings
            // 
            resources.ApplyResources(this.CAN_settings, "CAN_settings");
            this.CAN_settings.BackColor = System.Drawing.SystemColors.Control;
            this.CAN_settings.Name = "CAN_settings";
            // 
            // ctrlCounter_settings
            // 
            resources.ApplyResources(this.ctrlCounter_settings, "ctrlCounter_settings");
            this.ctrlCounter_settings.BackColor = System.Drawing.SystemColors.Control;
            this.ctrlCounter_settings.Name = "ctrlCounter_settings";
            // 
            // ctrlRPM_settings
            // 
            resources.ApplyResources(this.ctrlRPM_settings, "ctrlRPM_settings");
            this.ctrlRPM_settings.Name = "ctrlRPM_settings";
            // 
            // ctrlCurrentProbeVout_settings
            // 
            resources.ApplyResources(this.ctrlCurrentProbeVout_settings, "ctrlCurrentProbeVout_settings");
            this.ctrlCurrentProbeVout_settings.BackColor = System.Drawing.SystemColors.Control;
            this.ctrlCurrentProbeVout_settings.Name = "ctrlCurrentProbeVout_settings";
            // 
            // ctrlVoltageProbe_settings
            // 
            resources.ApplyResources(this.ctrlVoltageProbe_settings, "ctrlVoltageProbe_settings");
            this.ctrlVoltageProbe_settings.Name = "ctrlVoltageProbe_settings";
            // 
            // ctrlCurrentProbeAout_settings
            // 
            resources.ApplyResources(this.ctrlCurrentProbeAout_settings, "ctrlCurrentProbeAout_settings");
            this.ctrlCurrentProbeAout_settings.Name = "ctrlCurrentProbeAout_settings";
            // 
            // wiring_settings
            // 
            resources.ApplyResources(this.wiring_settings, "wiring_settings");
            this.wiring_settings.Name = "wiring_settings";
            // 
            // excitation_frequency_settings
            // 
            resources.ApplyResources(this.excitation_frequency_settings, "excitation_frequency_settings");
            this.excitation_frequency_settings.Name = "excitation_frequency_settings";
            // 
            // excitation_settings
            // 
            resources.ApplyResources(this.excitation_settings, "excitation_settings");
            this.excitation_settings.Name = "excitation_settings";
            // 
            // resfront_settings
            // 
            resources.ApplyResources(this.resfront_settings, "resfront_settings");
            this.resfront_settings.Name = "resfront_settings";
            // 
            // pnlModes
            // 
            resources.ApplyResources(this.pnlModes, "pnlModes");
            this.pnlModes.Controls.Add(this.lblSensorModesDescription);
            this.pnlModes.Controls.Add(this.cmbSensorModes);
            this.pnlModes.Controls.Add(this.lblSensorMode);
            this.pnlModes.Name = "pnlModes";
            // 
            // lblSensorModesDescription
            // 
            resources.ApplyResources(this.lblSensorModesDescription, "lblSensorModesDescription");
            this.lblSensorModesDescription.Name = "lblSensorModesDescription";
            // 
            // cmbSensorModes
            // 
            this.cmbSensorModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbSensorModes, "cmbSensorModes");
            this.cmbSensorModes.Name = "cmbSensorModes";
            this.cmbSensorModes.SelectedIndexChanged += new System.EventHandler(this.cmbSensorModes_SelectedIndexChanged);
            // 
            // lblSensorMode
            // 
            resources.ApplyResources(this.lblSensorMode, "lblSensorMode");
            this.lblSensorMode.Name = "lblSensorMode";
            // 
            // TransducerCharacteristicsUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.hgbLin);
            this.Controls.Add(this.hgbConversionSettings);
            this.Controls.Add(this.hgbTransducerSettings);
            this.Name = "TransducerCharacteristicsUserControl";
            resources.ApplyResources(this, "$this");
            this.hgbLin.ResumeLayout(false);
            this.hgbLin.PerformLayout();
            this.hgbConversionSettings.ResumeLayout(false);
            this.hgbConversionSettings.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.pnlNominalValue.ResumeLayout(false);
            this.pnlNominalValue.PerformLayout();
            this.hgbTransducerSettings.ResumeLayout(false);
            this.hgbTransducerSettings.PerformLayout();
            this.pnlTranducerSettings.ResumeLayout(false);
            this.pnlTranducerSettings.PerformLayout();
            this.pnlModes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Perception.Controls.HeaderGroupBox hgbConversionSettings;
        private System.Windows.Forms.ComboBox cmbUnits;
        private System.Windows.Forms.Label lblPhysUnit;
        private Perception.Controls.HeaderGroupBox hgbLin;
        private System.Windows.Forms.Panel pnlLinearization;
        private Perception.Controls.HeaderGroupBox hgbTransducerSettings;
        private System.Windows.Forms.Panel pnlTranducerSettings;
        private System.Windows.Forms.Label lblSensorModesDescription;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox tbMax;
        private System.Windows.Forms.Label lblUnitsMin;
        private System.Windows.Forms.Label lblLinearization;
        private System.Windows.Forms.ComboBox cmbLinearization;
        private System.Windows.Forms.Label lblSensorMode;
        private System.Windows.Forms.Label lblNominalValue;
        private System.Windows.Forms.Panel pnlNominalValue;
        private System.Windows.Forms.ComboBox cmbSensorModes;
        private Perception.Sheets.Sensors.Sections.Transducersettings.Wiring_settings wiring_settings;
        private System.Windows.Forms.Panel pnlModes;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkRMS;
        private Perception.Sheets.Sensors.Sections.Transducersettings.Counter_settings ctrlCounter_settings;
        private Perception.Sheets.Sensors.Sections.Transducersettings.RPM_settings ctrlRPM_settings;
        internal Perception.Sheets.Sensors.Sections.Transducersettings.CurrentProbeVout_settings ctrlCurrentProbeVout_settings;
        internal Perception.Sheets.Sensors.Sections.Transducersettings.VoltageProbe_settings ctrlVoltageProbe_settings;
        internal Perception.Sheets.Sensors.Sections.Transducersettings.CurrentProbeAout_settings ctrlCurrentProbeAout_settings;
        private Perception.Sheets.Sensors.Sections.Transducersettings.Excitation_Frequency_settings excitation_frequency_settings;
        private Perception.Sheets.Sensors.Sections.Transducersettings.Excitation_settings excitation_settings;
        private Perception.Sheets.Sensors.Sections.Transducersettings.ResFront_settings resfront_settings;
        private Perception.Sheets.Sensors.Sections.Transducersettings.CAN_settings CAN_settings;
        private System.Windows.Forms.TextBox tbMin;
        private System.Windows.Forms.Label lblUnitsMax;
        private System.Windows.Forms.Label label1;
        private Perception.Sheets.Sensors.Sections.Linearization.CAN_Linearization CAN_Linearization;
    }
}
