namespace Perception.PowerWizard
{
	partial class SetupParametersBase
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupParametersBase));
			this.nudStartIndexSetScalarFromFieldbus = new System.Windows.Forms.NumericUpDown();
			this.cmbFilterSelection = new System.Windows.Forms.ComboBox();
			this.lblStartIndexSetScalarFromFieldbus = new System.Windows.Forms.Label();
			this.lblFilterSelection = new System.Windows.Forms.Label();
			this.cbUseSetScalarFromFieldbus = new System.Windows.Forms.CheckBox();
			this.cmbTransducersSelection = new System.Windows.Forms.ComboBox();
			this.lblTransducersSelection = new System.Windows.Forms.Label();
			this.cbUseSpecialChars = new System.Windows.Forms.CheckBox();
			this.cbUseVoltageTransducers = new System.Windows.Forms.CheckBox();
			this.cbShowReferencePulse = new System.Windows.Forms.CheckBox();
			this.pbTransducersSelection = new System.Windows.Forms.PictureBox();
			this.lblTimeConstant = new System.Windows.Forms.Label();
			this.cmbTimeConstant = new System.Windows.Forms.ComboBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.helpButtonWPF1 = new Perception.Controls.Generic.Help.HelpButtonWPF();
			this.cbShowMotorProperties = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.nudStartIndexSetScalarFromFieldbus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbTransducersSelection)).BeginInit();
			this.SuspendLayout();
			// 
			// nudStartIndexSetScalarFromFieldbus
			// 
			resources.ApplyResources(this.nudStartIndexSetScalarFromFieldbus, "nudStartIndexSetScalarFromFieldbus");
			this.nudStartIndexSetScalarFromFieldbus.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.nudStartIndexSetScalarFromFieldbus.Name = "nudStartIndexSetScalarFromFieldbus";
			this.nudStartIndexSetScalarFromFieldbus.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// cmbFilterSelection
			// 
			resources.ApplyResources(this.cmbFilterSelection, "cmbFilterSelection");
			this.cmbFilterSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFilterSelection.FormattingEnabled = true;
			this.cmbFilterSelection.Name = "cmbFilterSelection";
			// 
			// lblStartIndexSetScalarFromFieldbus
			// 
			resources.ApplyResources(this.lblStartIndexSetScalarFromFieldbus, "lblStartIndexSetScalarFromFieldbus");
			this.lblStartIndexSetScalarFromFieldbus.Name = "lblStartIndexSetScalarFromFieldbus";
			// 
			// lblFilterSelection
			// 
			resources.ApplyResources(this.lblFilterSelection, "lblFilterSelection");
			this.lblFilterSelection.Name = "lblFilterSelection";
			// 
			// cbUseSetScalarFromFieldbus
			// 
			resources.ApplyResources(this.cbUseSetScalarFromFieldbus, "cbUseSetScalarFromFieldbus");
			this.cbUseSetScalarFromFieldbus.Name = "cbUseSetScalarFromFieldbus";
			// 
			// cmbTransducersSelection
			// 
			resources.ApplyResources(this.cmbTransducersSelection, "cmbTransducersSelection");
			this.cmbTransducersSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTransducersSelection.FormattingEnabled = true;
			this.cmbTransducersSelection.Name = "cmbTransducersSelection";
			// 
			// lblTransducersSelection
			// 
			resources.ApplyResources(this.lblTransducersSelection, "lblTransducersSelection");
			this.lblTransducersSelection.Name = "lblTransducersSelection";
			// 
			// cbUseSpecialChars
			// 
			resources.ApplyResources(this.cbUseSpecialChars, "cbUseSpecialChars");
			this.cbUseSpecialChars.Name = "cbUseSpecialChars";
			// 
			// cbUseVoltageTransducers
			// 
			resources.ApplyResources(this.cbUseVoltageTransducers, "cbUseVoltageTransducers");
			this.cbUseVoltageTransducers.Name = "cbUseVoltageTransducers";
			// 
			// cbShowReferencePulse
			// 
			resources.ApplyResources(this.cbShowReferencePulse, "cbShowReferencePulse");
			this.cbShowReferencePulse.Name = "cbShowReferencePulse";
			// 
			// pbTransducersSelection
			// 
			resources.ApplyResources(this.pbTransducersSelection, "pbTransducersSelection");
			this.pbTransducersSelection.BackColor = System.Drawing.Color.Transparent;
			this.pbTransducersSelection.Name = "pbTransducersSelection";
			this.pbTransducersSelection.TabStop = false;
			// 
			// lblTimeConstant
			// 
			resources.ApplyResources(this.lblTimeConstant, "lblTimeConstant");
			this.lblTimeConstant.Name = "lblTimeConstant";
			// 
			// cmbTimeConstant
			// 
			resources.ApplyResources(this.cmbTimeConstant, "cmbTimeConstant");
			this.cmbTimeConstant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTimeConstant.FormattingEnabled = true;
			this.cmbTimeConstant.Name = "cmbTimeConstant";
			// 
			// elementHost1
			// 
			resources.ApplyResources(this.elementHost1, "elementHost1");
			this.elementHost1.ForeColor = System.Drawing.SystemColors.Control;
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.TabStop = false;
			this.elementHost1.Child = this.helpButtonWPF1;
			// 
			// cbShowMotorProperties
			// 
			resources.ApplyResources(this.cbShowMotorProperties, "cbShowMotorProperties");
			this.cbShowMotorProperties.Name = "cbShowMotorProperties";
			// 
			// SetupParametersBase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbShowMotorProperties);
			this.Controls.Add(this.elementHost1);
			this.Controls.Add(this.nudStartIndexSetScalarFromFieldbus);
			this.Controls.Add(this.cmbFilterSelection);
			this.Controls.Add(this.lblStartIndexSetScalarFromFieldbus);
			this.Controls.Add(this.lblFilterSelection);
			this.Controls.Add(this.cbUseSetScalarFromFieldbus);
			this.Controls.Add(this.cmbTransducersSelection);
			this.Controls.Add(this.lblTransducersSelection);
			this.Controls.Add(this.cbUseSpecialChars);
			this.Controls.Add(this.cbUseVoltageTransducers);
			this.Controls.Add(this.cbShowReferencePulse);
			this.Controls.Add(this.pbTransducersSelection);
			this.Controls.Add(this.lblTimeConstant);
			this.Controls.Add(this.cmbTimeConstant);
			this.Name = "SetupParametersBase";
			((System.ComponentModel.ISupportInitialize)(this.nudStartIndexSetScalarFromFieldbus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbTransducersSelection)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.NumericUpDown nudStartIndexSetScalarFromFieldbus;
		private System.Windows.Forms.ComboBox cmbFilterSelection;
		private System.Windows.Forms.Label lblStartIndexSetScalarFromFieldbus;
		private System.Windows.Forms.Label lblFilterSelection;
		private System.Windows.Forms.CheckBox cbUseSetScalarFromFieldbus;
		private System.Windows.Forms.ComboBox cmbTransducersSelection;
		private System.Windows.Forms.Label lblTransducersSelection;
		private System.Windows.Forms.CheckBox cbUseSpecialChars;
        private System.Windows.Forms.CheckBox cbUseVoltageTransducers;
        private System.Windows.Forms.CheckBox cbShowReferencePulse;
        private System.Windows.Forms.PictureBox pbTransducersSelection;
		private System.Windows.Forms.Label lblTimeConstant;
		private System.Windows.Forms.ComboBox cmbTimeConstant;
		private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
		private Perception.Controls.Generic.Help.HelpButtonWPF helpButtonWPF1;
		private System.Windows.Forms.CheckBox cbShowMotorProperties;
    }
}
