namespace Perception.UserKeys.Usercontrols
{
    partial class ScriptSetupControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbActions;
        private System.Windows.Forms.Label lblName;
        private Perception.Controls.Extended_Controls.CUEBannerTextBox tbScriptName;
        private System.Windows.Forms.Label lblUsedBy;
        private ScriptActionSetupControl scriptActionSetupControl;
        private System.Windows.Forms.TextBox tbUsedBy;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptSetupControl));
            this.gbActions = new System.Windows.Forms.GroupBox();
            this.tbUsedBy = new System.Windows.Forms.TextBox();
            this.scriptActionSetupControl = new ScriptActionSetupControl();
            this.lblUsedBy = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.tbScriptName = new Perception.Controls.Extended_Controls.CUEBannerTextBox();
            this.gbActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbActions
            // 
            this.gbActions.Controls.Add(this.tbUsedBy);
            this.gbActions.Controls.Add(this.scriptActionSetupControl);
            this.gbActions.Controls.Add(this.lblUsedBy);
            this.gbActions.Controls.Add(this.lblName);
            this.gbActions.Controls.Add(this.tbScriptName);
            resources.ApplyResources(this.gbActions, "gbActions");
            this.gbActions.Name = "gbActions";
            this.gbActions.TabStop = false;
            // 
            // tbUsedBy
            // 
            resources.ApplyResources(this.tbUsedBy, "tbUsedBy");
            this.tbUsedBy.Name = "tbUsedBy";
            this.tbUsedBy.ReadOnly = true;
            // 
            // scriptActionSetupControl
            // 
            resources.ApplyResources(this.scriptActionSetupControl, "scriptActionSetupControl");
            this.scriptActionSetupControl.Name = "scriptActionSetupControl";
            this.scriptActionSetupControl.ScriptActionsChanged += new System.EventHandler(this.scriptActionSetupControl_ScriptActionsChanged);
            this.scriptActionSetupControl.SelectedScriptActionChanged += new System.EventHandler<int>(this.scriptActionSetupControl_SelectedScriptActionChanged);
            this.scriptActionSetupControl.ConfigureScriptActionRequested += new System.ComponentModel.CancelEventHandler(this.scriptActionSetupControl_ConfigureScriptActionRequested);
            // 
            // lblUsedBy
            // 
            resources.ApplyResources(this.lblUsedBy, "lblUsedBy");
            this.lblUsedBy.BackColor = System.Drawing.Color.Transparent;
            this.lblUsedBy.Name = "lblUsedBy";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.Name = "lblName";
            // 
            // tbScriptName
            // 
            resources.ApplyResources(this.tbScriptName, "tbScriptName");
            this.tbScriptName.CUEBannerText = "Enter the name of this macro";
            this.tbScriptName.Name = "tbScriptName";
            this.tbScriptName.Validated += new System.EventHandler(this.tbScriptName_Validated);
            // 
            // ScriptSetupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.gbActions);
            this.Name = "ScriptSetupControl";
            this.gbActions.ResumeLayout(false);
            this.gbActions.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
