namespace Perception.Sheets.Sensors.SideBarControls {

	partial class DataBase {

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btnDeleteSensor;
		private System.Windows.Forms.Button btnAddGroup;
		private System.Windows.Forms.Button btnRemoveGroup;
		private System.Windows.Forms.Button btnDuplicate;
		private System.Windows.Forms.CheckBox cbShowAllSensors;
		private System.Windows.Forms.CheckBox cbDatabaseView;
		private System.Windows.Forms.Button btnOpenUserDatabase;
		private System.Windows.Forms.Button btnSaveDatabase;

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataBase));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnDeleteSensor = new System.Windows.Forms.Button();
			this.btnRemoveGroup = new System.Windows.Forms.Button();
			this.btnAddGroup = new System.Windows.Forms.Button();
			this.btnDuplicate = new System.Windows.Forms.Button();
			this.cbShowAllSensors = new System.Windows.Forms.CheckBox();
			this.cbDatabaseView = new System.Windows.Forms.CheckBox();
			this.btnOpenUserDatabase = new System.Windows.Forms.Button();
			this.btnSaveDatabase = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnDeleteSensor
			// 
			this.btnDeleteSensor.Image = Properties.Resources.sensdbtask_delsens_icon_26x26;
			resources.ApplyResources(this.btnDeleteSensor, "btnDeleteSensor");
			this.btnDeleteSensor.Name = "btnDeleteSensor";
			this.toolTip1.SetToolTip(this.btnDeleteSensor, resources.GetString("btnDeleteSensor.ToolTip"));
			this.btnDeleteSensor.Click += new System.EventHandler(this.btnDeleteSensor_Clicked);
			this.btnDeleteSensor.MouseEnter += new System.EventHandler(this.Radio_MouseEnter);
			this.btnDeleteSensor.MouseLeave += new System.EventHandler(this.Radio_MouseLeave);
			// 
			// btnRemoveGroup
			// 
			this.btnRemoveGroup.Image = Properties.Resources.sensdbtask_delgroup_icon_26x26;
			resources.ApplyResources(this.btnRemoveGroup, "btnRemoveGroup");
			this.btnRemoveGroup.Name = "btnRemoveGroup";
			this.toolTip1.SetToolTip(this.btnRemoveGroup, resources.GetString("btnRemoveGroup.ToolTip"));
			this.btnRemoveGroup.Click += new System.EventHandler(this.btnRemoveGroup_Clicked);
			this.btnRemoveGroup.MouseEnter += new System.EventHandler(this.Radio_MouseEnter);
			this.btnRemoveGroup.MouseLeave += new System.EventHandler(this.Radio_MouseLeave);
			// 
			// btnAddGroup
			// 
			this.btnAddGroup.Image = Properties.Resources.sensdbtask_addgroup_icon_26x26;
			resources.ApplyResources(this.btnAddGroup, "btnAddGroup");
			this.btnAddGroup.Name = "btnAddGroup";
			this.toolTip1.SetToolTip(this.btnAddGroup, resources.GetString("btnAddGroup.ToolTip"));
			this.btnAddGroup.Click += new System.EventHandler(this.btnAddGroup_Clicked);
			this.btnAddGroup.MouseEnter += new System.EventHandler(this.Radio_MouseEnter);
			this.btnAddGroup.MouseLeave += new System.EventHandler(this.Radio_MouseLeave);
			// 
			// btnDuplicate
			// 
			this.btnDuplicate.Image = Properties.Resources.sensdbtask_copysens_icon_26x26;
			resources.ApplyResources(this.btnDuplicate, "btnDuplicate");
			this.btnDuplicate.Name = "btnDuplicate";
			this.toolTip1.SetToolTip(this.btnDuplicate, resources.GetString("btnDuplicate.ToolTip"));
			this.btnDuplicate.Click += new System.EventHandler(this.btnDuplicate_Click);
			this.btnDuplicate.MouseEnter += new System.EventHandler(this.Radio_MouseEnter);
			this.btnDuplicate.MouseLeave += new System.EventHandler(this.Radio_MouseLeave);
			// 
			// cbShowAllSensors
			// 
			resources.ApplyResources(this.cbShowAllSensors, "cbShowAllSensors");
			this.cbShowAllSensors.Image = Properties.Resources.sensdbtask_showall_icon_26x26;
			this.cbShowAllSensors.Name = "cbShowAllSensors";
			this.toolTip1.SetToolTip(this.cbShowAllSensors, resources.GetString("cbShowAllSensors.ToolTip"));
			this.cbShowAllSensors.Click += new System.EventHandler(this.cbShowAllSensors_Click);
			// 
			// cbDatabaseView
			// 
			resources.ApplyResources(this.cbDatabaseView, "cbDatabaseView");
			this.cbDatabaseView.Image = Properties.Resources.sensdbtask_switchview_icon_26x26;
			this.cbDatabaseView.Name = "cbDatabaseView";
			this.toolTip1.SetToolTip(this.cbDatabaseView, resources.GetString("cbDatabaseView.ToolTip"));
			this.cbDatabaseView.Click += new System.EventHandler(this.cbDatabaseView_Click);
			// 
			// btnOpenUserDatabase
			// 
			resources.ApplyResources(this.btnOpenUserDatabase, "btnOpenUserDatabase");
			this.btnOpenUserDatabase.Image = Properties.Resources.sensdbtask_database_add_icon_26x26;
			this.btnOpenUserDatabase.Name = "btnOpenUserDatabase";
			this.toolTip1.SetToolTip(this.btnOpenUserDatabase, resources.GetString("btnOpenUserDatabase.ToolTip"));
			this.btnOpenUserDatabase.Click += new System.EventHandler(this.btnOpenUserDatabase_Click);
			// 
			// btnSaveDatabase
			// 
			resources.ApplyResources(this.btnSaveDatabase, "btnSaveDatabase");
			this.btnSaveDatabase.Image = Properties.Resources.sensdbtask_database_save_icon_26x26;
			this.btnSaveDatabase.Name = "btnSaveDatabase";
			this.toolTip1.SetToolTip(this.btnSaveDatabase, resources.GetString("btnSaveDatabase.ToolTip"));
			this.btnSaveDatabase.Click += new System.EventHandler(this.btnSaveDatabase_Click);
			// 
			// DataBase
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.btnSaveDatabase);
			this.Controls.Add(this.btnOpenUserDatabase);
			this.Controls.Add(this.cbDatabaseView);
			this.Controls.Add(this.cbShowAllSensors);
			this.Controls.Add(this.btnDuplicate);
			this.Controls.Add(this.btnDeleteSensor);
			this.Controls.Add(this.btnRemoveGroup);
			this.Controls.Add(this.btnAddGroup);
			this.Name = "DataBase";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
