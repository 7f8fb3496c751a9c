namespace Perception.UserKeys.Usercontrols
{
    partial class ScriptActionSetupControl
    {
        private System.ComponentModel.IContainer components = null;
        private Perception.Controls.ActionListComposer alcActions;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptActionSetupControl));
            this.alcActions = new Perception.Controls.ActionListComposer();
            this.SuspendLayout();
            // 
            // alcActions
            // 
            this.alcActions.ConfigurableContext = null;
            this.alcActions.CurrentActionList = ((System.Collections.Generic.List<object>)(resources.GetObject("alcActions.CurrentActionList")));
            resources.ApplyResources(this.alcActions, "alcActions");
            this.alcActions.Name = "alcActions";
            this.alcActions.ActionListChanged += new System.EventHandler(this.alcActions_ActionListChanged);
            this.alcActions.SelectedActionChanged += new System.EventHandler<int>(this.alcActions_SelectedActionChanged);
            this.alcActions.ConfigureActionRequested += new System.ComponentModel.CancelEventHandler(this.alcActions_ConfigureActionRequested);
            // 
            // ScriptActionSetupControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.alcActions);
            this.Name = "ScriptActionSetupControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion
    }
}
