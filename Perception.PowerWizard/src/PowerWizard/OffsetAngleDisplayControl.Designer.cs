using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    public partial class OffsetAngleDisplayControl : UserControl
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblOffsetAngle;
        private TableLayoutPanel tableLayoutPanel3;
        private Panel panel1;
        private Panel panel2;
        private MeasurementSignalsInfoControl measurementSignalsInfoControl;
        private VerificationInfoControl verificationInfoControl;
        private Button btnStartRoutine;
        private TableLayoutPanel tableLayoutPanel2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OffsetAngleDisplayControl));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.panel2 = new Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.btnStartRoutine = new Button();
            this.lblOffsetAngle = new Label();
            this.measurementSignalsInfoControl = new MeasurementSignalsInfoControl();
            this.verificationInfoControl = new VerificationInfoControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.measurementSignalsInfoControl);
            this.panel2.Controls.Add(this.verificationInfoControl);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.btnStartRoutine, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblOffsetAngle, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // btnStartRoutine
            // 
            resources.ApplyResources(this.btnStartRoutine, "btnStartRoutine");
            this.btnStartRoutine.BackColor = System.Drawing.Color.SteelBlue;
            this.btnStartRoutine.ForeColor = System.Drawing.SystemColors.Window;
            this.btnStartRoutine.Name = "btnStartRoutine";
            this.btnStartRoutine.UseVisualStyleBackColor = false;
            this.btnStartRoutine.Click += new System.EventHandler(this.btnStartRoutine_Click);
            // 
            // lblOffsetAngle
            // 
            resources.ApplyResources(this.lblOffsetAngle, "lblOffsetAngle");
            this.lblOffsetAngle.Name = "lblOffsetAngle";
            // 
            // measurementSignalsInfoControl
            // 
            resources.ApplyResources(this.measurementSignalsInfoControl, "measurementSignalsInfoControl");
            this.measurementSignalsInfoControl.Name = "measurementSignalsInfoControl";
            // 
            // verificationInfoControl
            // 
            resources.ApplyResources(this.verificationInfoControl, "verificationInfoControl");
            this.verificationInfoControl.Name = "verificationInfoControl";
            // 
            // OffsetAngleDisplayControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "OffsetAngleDisplayControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
