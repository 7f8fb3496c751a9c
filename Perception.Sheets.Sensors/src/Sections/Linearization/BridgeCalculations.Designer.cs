namespace Perception.Sheets.Sensors.Sections.Linearization
{
	partial class BridgeCalculations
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.Sheets.Sensors.Sections.Linearization.BridgeCalculations));
            this.lblOverAllSensUnit = new System.Windows.Forms.Label();
            this.lblOverAllSensDesc = new System.Windows.Forms.Label();
            this.lblGainDesc = new System.Windows.Forms.Label();
            this.lblOverAllSens = new System.Windows.Forms.Label();
            this.lblGain = new System.Windows.Forms.Label();
            this.lblGainUnit = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblOverAllSensUnit
            // 
            resources.ApplyResources(this.lblOverAllSensUnit, "lblOverAllSensUnit");
            this.lblOverAllSensUnit.AutoEllipsis = true;
            this.lblOverAllSensUnit.Name = "lblOverAllSensUnit";
            // 
            // lblOverAllSensDesc
            // 
            resources.ApplyResources(this.lblOverAllSensDesc, "lblOverAllSensDesc");
            this.lblOverAllSensDesc.Name = "lblOverAllSensDesc";
            // 
            // lblGainDesc
            // 
            resources.ApplyResources(this.lblGainDesc, "lblGainDesc");
            this.lblGainDesc.Name = "lblGainDesc";
            // 
            // lblOverAllSens
            // 
            resources.ApplyResources(this.lblOverAllSens, "lblOverAllSens");
            this.lblOverAllSens.Name = "lblOverAllSens";
            // 
            // lblGain
            // 
            resources.ApplyResources(this.lblGain, "lblGain");
            this.lblGain.Name = "lblGain";
            // 
            // lblGainUnit
            // 
            resources.ApplyResources(this.lblGainUnit, "lblGainUnit");
            this.lblGainUnit.AutoEllipsis = true;
            this.lblGainUnit.Name = "lblGainUnit";
            // 
            // BridgeCalculations
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblGainUnit);
            this.Controls.Add(this.lblGain);
            this.Controls.Add(this.lblOverAllSens);
            this.Controls.Add(this.lblOverAllSensUnit);
            this.Controls.Add(this.lblOverAllSensDesc);
            this.Controls.Add(this.lblGainDesc);
            this.Name = "BridgeCalculations";
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.Label lblOverAllSensUnit;
        private System.Windows.Forms.Label lblOverAllSensDesc;
        private System.Windows.Forms.Label lblGainDesc;
        private System.Windows.Forms.Label lblOverAllSens;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.Label lblGainUnit;
	}
}
