namespace Perception.Sheets.Sensors.SideBarControls {

	partial class MeasurementChannel {

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.ToolTip toolTip1;
		private Perception.NavigatorTrees.ChannelSelector channelSelector;

		#region Component Designer generated code

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementChannel));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.channelSelector = new Perception.NavigatorTrees.ChannelSelector();
			this.SuspendLayout();
			// 
			// channelSelector
			// 
			resources.ApplyResources(this.channelSelector, "channelSelector");
			this.channelSelector.MaximumSize = new System.Drawing.Size(1000, 24);
			this.channelSelector.MinimumSize = new System.Drawing.Size(50, 24);
			this.channelSelector.Name = "channelSelector";
			this.toolTip1.SetToolTip(this.channelSelector, resources.GetString("channelSelector.ToolTip"));
			// 
			// MeasurementChannel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.channelSelector);
			this.Name = "MeasurementChannel";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
