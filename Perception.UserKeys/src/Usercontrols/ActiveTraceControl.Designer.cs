namespace Perception.UserKeys.Usercontrols
{
    partial class ActiveTraceControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblDisplay;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveTraceControl));
            this.lblDisplay = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDisplay
            // 
            this.lblDisplay.AutoEllipsis = true;
            this.lblDisplay.BackColor = System.Drawing.Color.FromArgb(43, 101, 149);
            resources.ApplyResources(this.lblDisplay, "lblDisplay");
            this.lblDisplay.ForeColor = System.Drawing.Color.White;
            this.lblDisplay.Name = "lblDisplay";
            // 
            // ActiveTraceControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.lblDisplay);
            this.Name = "ActiveTraceControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
