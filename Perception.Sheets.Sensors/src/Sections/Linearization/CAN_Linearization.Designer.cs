using System.ComponentModel;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    partial class CAN_Linearization
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CAN_Linearization));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tbScalingOffset = new System.Windows.Forms.TextBox();
            this.tbScalingFactor = new System.Windows.Forms.TextBox();
            this.lblScalingOffset = new System.Windows.Forms.Label();
            this.lblScalingFactor = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbScalingOffset
            // 
            resources.ApplyResources(this.tbScalingOffset, "tbScalingOffset");
            this.tbScalingOffset.Name = "tbScalingOffset";
            this.toolTip1.SetToolTip(this.tbScalingOffset, resources.GetString("tbScalingOffset.ToolTip"));
            this.tbScalingOffset.TextChanged += new System.EventHandler(this.tbScalingOffset_TextChanged);
            this.tbScalingOffset.Validating += new System.ComponentModel.CancelEventHandler(this.tbScalingOffset_Validating);
            // 
            // tbScalingFactor
            // 
            resources.ApplyResources(this.tbScalingFactor, "tbScalingFactor");
            this.tbScalingFactor.Name = "tbScalingFactor";
            this.toolTip1.SetToolTip(this.tbScalingFactor, resources.GetString("tbScalingFactor.ToolTip"));
            this.tbScalingFactor.TextChanged += new System.EventHandler(this.tbScalingFactor_TextChanged);
            this.tbScalingFactor.Validating += new System.ComponentModel.CancelEventHandler(this.tbScalingFactor_Validating);
            // 
            // lblScalingOffset
            // 
            resources.ApplyResources(this.lblScalingOffset, "lblScalingOffset");
            this.lblScalingOffset.Name = "lblScalingOffset";
            // 
            // lblScalingFactor
            // 
            resources.ApplyResources(this.lblScalingFactor, "lblScalingFactor");
            this.lblScalingFactor.Name = "lblScalingFactor";
            // 
            // CAN_Linearization
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblScalingOffset);
            this.Controls.Add(this.tbScalingOffset);
            this.Controls.Add(this.lblScalingFactor);
            this.Controls.Add(this.tbScalingFactor);
            this.Name = "CAN_Linearization";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblScalingOffset;
        private System.Windows.Forms.TextBox tbScalingOffset;
        private System.Windows.Forms.Label lblScalingFactor;
        private System.Windows.Forms.TextBox tbScalingFactor;

    }
}
