namespace Perception.Settings.Table.Controls
{
	partial class TableSetupControl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableSetupControl));
			this.tableSetup1 = new Perception.Components.Dialog.SetupForms.TableSetup();
			this.SuspendLayout();
			// 
			// tableSetup1
			// 
			this.tableSetup1.ColumnCount = 100;
			resources.ApplyResources(this.tableSetup1, "tableSetup1");
			this.tableSetup1.Name = "tableSetup1";
			this.tableSetup1.RowCount = 1000;
			this.tableSetup1.RowHeading = Perception.Components.Dialog.SetupForms.RowHeadingSelection.None;
			// 
			// TableSetupControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tableSetup1);
			this.Name = "TableSetupControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
	
		}
	
		#endregion

		private Perception.Components.Dialog.SetupForms.TableSetup tableSetup1;
	}
}
