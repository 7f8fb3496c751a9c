namespace Perception.Sheets.Sensors.SideBarControls {

	partial class Search {

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip toolTip1;
		private Perception.Controls.Search.SearchControl searchControl;

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Search));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.searchControl = new Perception.Controls.Search.SearchControl();
			this.SuspendLayout();
			// 
			// searchControl
			// 
			resources.ApplyResources(this.searchControl, "searchControl");
			this.searchControl.CategorySeperator = '\0';
			this.searchControl.MaximumSize = new System.Drawing.Size(1000, 24);
			this.searchControl.MinimumSize = new System.Drawing.Size(50, 24);
			this.searchControl.Name = "searchControl";
			this.searchControl.SearchControlInfoProvider = null;
			this.searchControl.SearchText = resources.GetString("searchControl.SearchText");
			this.searchControl.ShowDropDown = true;
			this.toolTip1.SetToolTip(this.searchControl, resources.GetString("searchControl.ToolTip"));
			// 
			// Search
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.searchControl);
			this.Name = "Search";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
