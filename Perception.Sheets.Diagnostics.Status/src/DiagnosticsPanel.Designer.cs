namespace Perception.Sheets.Diagnostics.Status
{
    partial class DiagnosticsPanel
    {
        private System.ComponentModel.IContainer components;
        private Perception.Controls.HeaderGroupBox MainframeGroup;
        private Perception.Controls.HeaderGroupBox RecorderGroup;
        private Perception.Controls.HeaderGroupBox ChannelGroup;
        private System.Windows.Forms.Panel ChannelPanel;
        private System.Windows.Forms.Panel RecorderPanel;
        internal System.Windows.Forms.Panel MainframePanel;
        private System.Windows.Forms.ToolTip toolTip1;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosticsPanel));
            this.MainframeGroup = new Perception.Controls.HeaderGroupBox();
            this.MainframePanel = new System.Windows.Forms.Panel();
            this.RecorderGroup = new Perception.Controls.HeaderGroupBox();
            this.RecorderPanel = new System.Windows.Forms.Panel();
            this.ChannelGroup = new Perception.Controls.HeaderGroupBox();
            this.ChannelPanel = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.MainframeGroup.SuspendLayout();
            this.RecorderGroup.SuspendLayout();
            this.ChannelGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainframeGroup
            // 
            resources.ApplyResources(this.MainframeGroup, "MainframeGroup");
            this.MainframeGroup.Controls.Add(this.MainframePanel);
            this.MainframeGroup.Name = "MainframeGroup";
            this.MainframeGroup.TabStop = false;
            // 
            // MainframePanel
            // 
            resources.ApplyResources(this.MainframePanel, "MainframePanel");
            this.MainframePanel.Name = "MainframePanel";
            // 
            // RecorderGroup
            // 
            resources.ApplyResources(this.RecorderGroup, "RecorderGroup");
            this.RecorderGroup.Controls.Add(this.RecorderPanel);
            this.RecorderGroup.Name = "RecorderGroup";
            this.RecorderGroup.TabStop = false;
            // 
            // RecorderPanel
            // 
            resources.ApplyResources(this.RecorderPanel, "RecorderPanel");
            this.RecorderPanel.Name = "RecorderPanel";
            // 
            // ChannelGroup
            // 
            resources.ApplyResources(this.ChannelGroup, "ChannelGroup");
            this.ChannelGroup.Controls.Add(this.ChannelPanel);
            this.ChannelGroup.Name = "ChannelGroup";
            this.ChannelGroup.TabStop = false;
            // 
            // ChannelPanel
            // 
            resources.ApplyResources(this.ChannelPanel, "ChannelPanel");
            this.ChannelPanel.Name = "ChannelPanel";
            // 
            // DiagnosticsPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ChannelGroup);
            this.Controls.Add(this.RecorderGroup);
            this.Controls.Add(this.MainframeGroup);
            resources.ApplyResources(this, "$this");
            this.Name = "DiagnosticsPanel";
            this.MainframeGroup.ResumeLayout(false);
            this.RecorderGroup.ResumeLayout(false);
            this.ChannelGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
