namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
	partial class VoltageProbe_settings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VoltageProbe_settings));
            this.txtMin = new System.Windows.Forms.TextBox();
            this.txtDividerEnumerator = new System.Windows.Forms.TextBox();
            this.lblDividerRatio = new System.Windows.Forms.Label();
            this.lblEnumerator = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.txtMax = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmbProbeType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbSensitivity = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtMin
            // 
            resources.ApplyResources(this.txtMin, "txtMin");
            this.txtMin.Name = "txtMin";
            this.toolTip1.SetToolTip(this.txtMin, resources.GetString("txtMin.ToolTip"));
            this.txtMin.TextChanged += new System.EventHandler(this.txtMin_TextChanged);
            this.txtMin.Enter += new System.EventHandler(this.txtMin_Enter);
            this.txtMin.Validating += new System.ComponentModel.CancelEventHandler(this.txtMin_Validating);
            // 
            // txtDividerEnumerator
            // 
            resources.ApplyResources(this.txtDividerEnumerator, "txtDividerEnumerator");
            this.txtDividerEnumerator.Name = "txtDividerEnumerator";
            this.toolTip1.SetToolTip(this.txtDividerEnumerator, resources.GetString("txtDividerEnumerator.ToolTip"));
            this.txtDividerEnumerator.TextChanged += new System.EventHandler(this.txtDividerEnumerator_TextChanged);
            this.txtDividerEnumerator.Enter += new System.EventHandler(this.txtDividerEnumerator_Enter);
            this.txtDividerEnumerator.Validating += new System.ComponentModel.CancelEventHandler(this.txtDividerEnumerator_Validating);
            // 
            // lblDividerRatio
            // 
            resources.ApplyResources(this.lblDividerRatio, "lblDividerRatio");
            this.lblDividerRatio.Name = "lblDividerRatio";
            // 
            // lblEnumerator
            // 
            resources.ApplyResources(this.lblEnumerator, "lblEnumerator");
            this.lblEnumerator.Name = "lblEnumerator";
            // 
            // lblMax
            // 
            resources.ApplyResources(this.lblMax, "lblMax");
            this.lblMax.Name = "lblMax";
            // 
            // lblMin
            // 
            resources.ApplyResources(this.lblMin, "lblMin");
            this.lblMin.Name = "lblMin";
            // 
            // txtMax
            // 
            resources.ApplyResources(this.txtMax, "txtMax");
            this.txtMax.Name = "txtMax";
            this.toolTip1.SetToolTip(this.txtMax, resources.GetString("txtMax.ToolTip"));
            this.txtMax.TextChanged += new System.EventHandler(this.txtMax_TextChanged);
            this.txtMax.Enter += new System.EventHandler(this.txtMax_Enter);
            this.txtMax.Validating += new System.ComponentModel.CancelEventHandler(this.txtMax_Validating);
            // 
            // cmbProbeType
            // 
            this.cmbProbeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProbeType.FormattingEnabled = true;
            resources.ApplyResources(this.cmbProbeType, "cmbProbeType");
            this.cmbProbeType.Name = "cmbProbeType";
            this.toolTip1.SetToolTip(this.cmbProbeType, resources.GetString("cmbProbeType.ToolTip"));
            this.cmbProbeType.SelectedIndexChanged += new System.EventHandler(this.cmbProbeType_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbSensitivity
            // 
            resources.ApplyResources(this.cbSensitivity, "cbSensitivity");
            this.cbSensitivity.Name = "cbSensitivity";
            this.cbSensitivity.CheckedChanged += new System.EventHandler(this.cbSensitivity_CheckedChanged);
            // 
            // VoltageProbe_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cbSensitivity);
            this.Controls.Add(this.cmbProbeType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtMax);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.lblEnumerator);
            this.Controls.Add(this.txtMin);
            this.Controls.Add(this.txtDividerEnumerator);
            this.Controls.Add(this.lblDividerRatio);
            this.Name = "VoltageProbe_settings";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private System.Windows.Forms.TextBox txtMin;
        private System.Windows.Forms.TextBox txtDividerEnumerator;
        private System.Windows.Forms.Label lblDividerRatio;
        private System.Windows.Forms.Label lblEnumerator;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.Label lblMin;
        private System.Windows.Forms.TextBox txtMax;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbProbeType;
        private System.Windows.Forms.CheckBox cbSensitivity;
    }
}
