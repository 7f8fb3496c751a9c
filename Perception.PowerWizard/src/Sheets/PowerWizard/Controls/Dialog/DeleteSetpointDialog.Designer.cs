namespace Perception.Sheets.PowerWizard.Controls.Dialog
{
    partial class DeleteSetpointDialog
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblWarning;
        private System.Windows.Forms.CheckBox chkDoNotShowAgain;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkDoNotShowAgain = new System.Windows.Forms.CheckBox();
            this.lblWarning = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkDoNotShowAgain);
            this.panel1.Controls.Add(this.lblWarning);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(50, 0, 0, 0);
            this.panel1.Size = new System.Drawing.Size(440, 89);
            this.panel1.TabIndex = 2;
            this.panel1.AutoSize = true;
            // 
            // chkDoNotShowAgain
            // 
            this.chkDoNotShowAgain.AutoSize = true;
            this.chkDoNotShowAgain.Location = new System.Drawing.Point(53, 64);
            this.chkDoNotShowAgain.Name = "chkDoNotShowAgain";
            this.chkDoNotShowAgain.Size = new System.Drawing.Size(207, 19);
            this.chkDoNotShowAgain.TabIndex = 1;
            this.chkDoNotShowAgain.Text = "Do not show this message again";
            this.chkDoNotShowAgain.UseVisualStyleBackColor = true;
            // 
            // lblWarning
            // 
            this.lblWarning.Location = new System.Drawing.Point(50, 0);
            this.lblWarning.Margin = new System.Windows.Forms.Padding(50, 0, 0, 0);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(408, 80);
            this.lblWarning.TabIndex = 0;
            this.lblWarning.Text = "In case you want to unload the setpoint collection from the current instance, ple" +
    "ase select “Close setpoint collection” instead.\r\n\r\nAre you sure you want to proc" +
    "eed?";
            // 
            // DeleteSetpointDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "DeleteSetpointDialog";
            this.Size = new System.Drawing.Size(440, 86);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
