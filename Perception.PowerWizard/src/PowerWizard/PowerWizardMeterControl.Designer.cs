namespace Perception.PowerWizard
{
    public partial class PowerWizardMeterControl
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
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardMeterControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnAddEmptyMeter = new System.Windows.Forms.Button();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDeleteMe = new Perception.Controls.ClonableToolStripMenuItem();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnInsertHeader = new System.Windows.Forms.Button();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.componentHeader1 = new Perception.Controls.Extended_Controls.Header.ComponentHeader();
            this.timeLinkControl = new TimeLinkControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.powerWizardMeterValuesControl = new PowerWizardMeterValuesControl();
            this.contextMenuStrip.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnAddEmptyMeter
            // 
            this.btnAddEmptyMeter.Image = global::Perception.PowerWizard.Properties.Resources.blank_meter_40x20;
            resources.ApplyResources(this.btnAddEmptyMeter, "btnAddEmptyMeter");
            this.btnAddEmptyMeter.Name = "btnAddEmptyMeter";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.AllowDrop = true;
            this.contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDeleteMe});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // tsmiDeleteMe
            // 
            resources.ApplyResources(this.tsmiDeleteMe, "tsmiDeleteMe");
            this.tsmiDeleteMe.Image = global::Perception.PowerWizard.Properties.Resources.Delete_Icon_16x16;
            this.tsmiDeleteMe.Name = "tsmiDeleteMe";
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::Perception.PowerWizard.Properties.Resources.std_close_grey_12x12;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            // 
            // btnInsertHeader
            // 
            this.btnInsertHeader.Image = global::Perception.PowerWizard.Properties.Resources.add_header_40x20;
            resources.ApplyResources(this.btnInsertHeader, "btnInsertHeader");
            this.btnInsertHeader.Name = "btnInsertHeader";

            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.componentHeader1;
            // 
            // timeLinkControl
            // 
            resources.ApplyResources(this.timeLinkControl, "timeLinkControl");
            this.timeLinkControl.LinkedDisplayName = "";
            this.timeLinkControl.Name = "timeLinkControl";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.timeLinkControl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.powerWizardMeterValuesControl, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // powerWizardMeterValuesControl
            // 
            resources.ApplyResources(this.powerWizardMeterValuesControl, "powerWizardMeterValuesControl");
            this.powerWizardMeterValuesControl.Name = "powerWizardMeterValuesControl";
            // 
            // PowerWizardMeterControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnInsertHeader);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAddEmptyMeter);
            this.Controls.Add(this.elementHost1);
            this.Name = "PowerWizardMeterControl";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private PowerWizardMeterValuesControl powerWizardMeterValuesControl;
        private System.Windows.Forms.Button btnAddEmptyMeter;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private Perception.Controls.ClonableToolStripMenuItem tsmiDeleteMe;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnInsertHeader;
        private TimeLinkControl timeLinkControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Perception.Controls.Extended_Controls.Header.ComponentHeader componentHeader1;
    }
}
