using Perception.Controls;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    partial class ResFront_settings
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner = null;
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cmbResFront;
        private System.Windows.Forms.Label lblResFront;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label1;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResFront_settings));
            this.cmbResFront = new System.Windows.Forms.ComboBox();
            this.lblResFront = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmbResFront
            // 
            this.cmbResFront.FormattingEnabled = true;
            this.cmbResFront.Items.AddRange(new object[] {
            resources.GetString("cmbResFront.Items"),
            resources.GetString("cmbResFront.Items1"),
            resources.GetString("cmbResFront.Items2")});
            resources.ApplyResources(this.cmbResFront, "cmbResFront");
            this.cmbResFront.Name = "cmbResFront";
            this.toolTip1.SetToolTip(this.cmbResFront, resources.GetString("cmbResFront.ToolTip"));
            this.cmbResFront.SelectedIndexChanged += new System.EventHandler(this.cmbResFront_SelectedIndexChanged);
            this.cmbResFront.TextUpdate += new System.EventHandler(this.cmbResFront_TextUpdate);
            this.cmbResFront.TextChanged += new System.EventHandler(this.cmbResFront_TextChanged);
            // 
            // lblResFront
            // 
            resources.ApplyResources(this.lblResFront, "lblResFront");
            this.lblResFront.Name = "lblResFront";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ResFront_settings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbResFront);
            this.Controls.Add(this.lblResFront);
            this.Controls.Add(this.label1);
            this.Name = "ResFront_settings";

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
