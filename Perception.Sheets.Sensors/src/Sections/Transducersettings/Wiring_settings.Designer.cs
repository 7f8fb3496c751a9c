namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
	partial class Wiring_settings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Wiring_settings));
            this.cmbWiring = new System.Windows.Forms.ComboBox();
            this.lblWiring = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmbWiring
            // 
            this.cmbWiring.FormattingEnabled = true;
            this.cmbWiring.Items.AddRange(new object[] {
            resources.GetString("cmbWiring.Items"),
            resources.GetString("cmbWiring.Items1"),
            resources.GetString("cmbWiring.Items2"),
            resources.GetString("cmbWiring.Items3"),
            resources.GetString("cmbWiring.Items4")});
            resources.ApplyResources(this.cmbWiring, "cmbWiring");
            this.cmbWiring.Name = "cmbWiring";
            this.toolTip1.SetToolTip(this.cmbWiring, resources.GetString("cmbWiring.ToolTip"));
            this.cmbWiring.TextChanged += new System.EventHandler(this.cmbWiring_TextChanged);
            // 
            // lblWiring
            // 
            resources.ApplyResources(this.lblWiring, "lblWiring");
            this.lblWiring.Name = "lblWiring";
            // 
            // Wiring_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbWiring);
            this.Controls.Add(this.lblWiring);
            this.Name = "Wiring_settings";
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ComboBox cmbWiring;
		private System.Windows.Forms.Label lblWiring;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
