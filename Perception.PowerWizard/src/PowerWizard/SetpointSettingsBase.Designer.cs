namespace Perception.PowerWizard {
    partial class SetpointSettingsBase {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>

        protected override void Dispose ( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose ( );
            }
            base.Dispose ( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent ( ) {
            this.components = new System.ComponentModel.Container ( );
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager ( typeof ( SetpointSettingsBase ) );
            this.lblAveraging = new System.Windows.Forms.Label();
            this.cmbAveragingMethod = new System.Windows.Forms.ComboBox();
            this.lblAveragingDuration = new System.Windows.Forms.Label();
            this.cmbAveragingInterval = new System.Windows.Forms.ComboBox();
            this.lblAveragingCycleEvents = new System.Windows.Forms.Label();
            this.cbShowRTFDBAverageWarning = new System.Windows.Forms.CheckBox();
            this.cmbTimeFormat = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblSetpointOutput = new System.Windows.Forms.Label();
            this.pbSetpointStorage = new System.Windows.Forms.PictureBox();
            this.cmbSetpointOutput = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.nudAveragingCycleEvents = new System.Windows.Forms.NumericUpDown();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.helpButtonWPF1 = new Perception.Controls.Generic.Help.HelpButtonWPF();
            this.tllAveraging = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tllSetpointStorage = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbSetpointStorage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAveragingCycleEvents)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAveraging
            // 
            resources.ApplyResources(this.lblAveraging, "lblAveraging");
            this.lblAveraging.Name = "lblAveraging";
            // 
            // cmbAveragingMethod
            // 
            resources.ApplyResources(this.cmbAveragingMethod, "cmbAveragingMethod");
            this.cmbAveragingMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAveragingMethod.FormattingEnabled = true;
            this.cmbAveragingMethod.Name = "cmbAveragingMethod";
            // 
            // lblAveragingDuration
            // 
            resources.ApplyResources(this.lblAveragingDuration, "lblAveragingDuration");
            this.lblAveragingDuration.Name = "lblAveragingDuration";
            // 
            // cmbAveragingInterval
            // 
            resources.ApplyResources(this.cmbAveragingInterval, "cmbAveragingInterval");
            this.cmbAveragingInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAveragingInterval.FormattingEnabled = true;
            this.cmbAveragingInterval.Name = "cmbAveragingInterval";
            // 
            // lblAveragingCycleEvents
            // 
            resources.ApplyResources(this.lblAveragingCycleEvents, "lblAveragingCycleEvents");
            this.lblAveragingCycleEvents.Name = "lblAveragingCycleEvents";
            // 
            // cbShowRTFDBAverageWarning
            // 
            resources.ApplyResources(this.cbShowRTFDBAverageWarning, "cbShowRTFDBAverageWarning");
            this.cbShowRTFDBAverageWarning.Name = "cbShowRTFDBAverageWarning";
            // 
            // cmbTimeFormat
            // 
            resources.ApplyResources(this.cmbTimeFormat, "cmbTimeFormat");
            this.cmbTimeFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTimeFormat.FormattingEnabled = true;
            this.cmbTimeFormat.Name = "cmbTimeFormat";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblSetpointOutput
            // 
            resources.ApplyResources(this.lblSetpointOutput, "lblSetpointOutput");
            this.lblSetpointOutput.Name = "lblSetpointOutput";
            // 
            // pbSetpointStorage
            // 
            resources.ApplyResources(this.pbSetpointStorage, "pbSetpointStorage");
            this.pbSetpointStorage.Name = "pbSetpointStorage";
            this.pbSetpointStorage.TabStop = false;
            // 
            // cmbSetpointOutput
            // 
            resources.ApplyResources(this.cmbSetpointOutput, "cmbSetpointOutput");
            this.cmbSetpointOutput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSetpointOutput.FormattingEnabled = true;
            this.cmbSetpointOutput.Name = "cmbSetpointOutput";
            // 
            // nudAveragingCycleEvents
            // 
            resources.ApplyResources(this.nudAveragingCycleEvents, "nudAveragingCycleEvents");
            this.nudAveragingCycleEvents.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudAveragingCycleEvents.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudAveragingCycleEvents.Name = "nudAveragingCycleEvents";
            this.nudAveragingCycleEvents.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.ForeColor = System.Drawing.SystemColors.Control;
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.helpButtonWPF1;
            // 
            // tllAveraging
            // 
            resources.ApplyResources(this.tllAveraging, "tllAveraging");
            this.tllAveraging.Name = "tllAveraging";
            // 
            // tllSetpointStorage
            // 
            resources.ApplyResources(this.tllSetpointStorage, "tllSetpointStorage");
            this.tllSetpointStorage.Name = "tllSetpointStorage";
            // 
            // SetpointSettingsBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.cmbAveragingInterval);
            this.Controls.Add(this.nudAveragingCycleEvents);
            this.Controls.Add(this.lblAveraging);
            this.Controls.Add(this.cmbAveragingMethod);
            this.Controls.Add(this.tllAveraging);
            this.Controls.Add(this.lblAveragingDuration);
            this.Controls.Add(this.lblAveragingCycleEvents);
            this.Controls.Add(this.cbShowRTFDBAverageWarning);
            this.Controls.Add(this.cmbTimeFormat);
            this.Controls.Add(this.tllSetpointStorage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblSetpointOutput);
            this.Controls.Add(this.pbSetpointStorage);
            this.Controls.Add(this.cmbSetpointOutput);
            this.Name = "SetpointSettingsBase";
            ((System.ComponentModel.ISupportInitialize)(this.pbSetpointStorage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAveragingCycleEvents)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lblAveraging;
        private System.Windows.Forms.ComboBox cmbAveragingMethod;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllAveraging;
        private System.Windows.Forms.Label lblAveragingDuration;
        private System.Windows.Forms.ComboBox cmbAveragingInterval;
        private System.Windows.Forms.Label lblAveragingCycleEvents;
        private System.Windows.Forms.CheckBox cbShowRTFDBAverageWarning;
        private System.Windows.Forms.ComboBox cmbTimeFormat;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllSetpointStorage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblSetpointOutput;
        private System.Windows.Forms.PictureBox pbSetpointStorage;
        private System.Windows.Forms.ComboBox cmbSetpointOutput;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.NumericUpDown nudAveragingCycleEvents;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Perception.Controls.Generic.Help.HelpButtonWPF helpButtonWPF1;

    }
}
