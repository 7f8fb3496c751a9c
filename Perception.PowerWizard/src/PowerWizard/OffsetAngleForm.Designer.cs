namespace Perception.PowerWizard
{
    partial class OffsetAngleForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OffsetAngleForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.offsetAngleDisplayControl = new Perception.PowerWizard.OffsetAngleDisplayControl();
            this.offsetAngleSetupControl = new Perception.PowerWizard.OffsetAngleSetupControl();
            this.offsetAngleInfoControl = new Perception.PowerWizard.OffsetAngleInfoControl();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.offsetAngleDisplayControl);
            this.panel1.Controls.Add(this.offsetAngleSetupControl);
            this.panel1.Controls.Add(this.offsetAngleInfoControl);
            this.panel1.Name = "panel1";
            // 
            // offsetAngleDisplayControl
            // 
            resources.ApplyResources(this.offsetAngleDisplayControl, "offsetAngleDisplayControl");
            this.offsetAngleDisplayControl.Name = "offsetAngleDisplayControl";
            // 
            // offsetAngleSetupControl
            // 
            resources.ApplyResources(this.offsetAngleSetupControl, "offsetAngleSetupControl");
            this.offsetAngleSetupControl.Name = "offsetAngleSetupControl";
            // 
            // offsetAngleInfoControl
            // 
            resources.ApplyResources(this.offsetAngleInfoControl, "offsetAngleInfoControl");
            this.offsetAngleInfoControl.Name = "offsetAngleInfoControl";
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.UseMnemonic = false;
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnBack
            // 
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.Name = "btnBack";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // OffsetAngleForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OffsetAngleForm";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OffsetAngleForm_HelpButtonClicked);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnBack;
        private OffsetAngleInfoControl offsetAngleInfoControl;
        private OffsetAngleSetupControl offsetAngleSetupControl;
        private OffsetAngleDisplayControl offsetAngleDisplayControl;
    }
}
