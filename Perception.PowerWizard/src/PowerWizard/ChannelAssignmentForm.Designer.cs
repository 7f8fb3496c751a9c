namespace Perception.PowerWizard
{
    partial class ChannelAssignmentForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelAssignmentForm));
            this.lvChannelAssignment = new System.Windows.Forms.ListView();
            this.chname = new System.Windows.Forms.ColumnHeader();
            this.chCreatorChannel = new System.Windows.Forms.ColumnHeader();
            this.chSensor = new System.Windows.Forms.ColumnHeader();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnPrintPreview = new System.Windows.Forms.Button();
            this.lblDetail = new System.Windows.Forms.Label();
            this.cmbDetail = new System.Windows.Forms.ComboBox();
            this.chUserDefinedName = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lvChannelAssignment
            // 
            resources.ApplyResources(this.lvChannelAssignment, "lvChannelAssignment");
            this.lvChannelAssignment.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chname,
            this.chCreatorChannel,
            this.chUserDefinedName,
            this.chSensor});
            this.lvChannelAssignment.FullRowSelect = true;
            this.lvChannelAssignment.GridLines = true;
            this.lvChannelAssignment.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvChannelAssignment.HideSelection = false;
            this.lvChannelAssignment.MultiSelect = false;
            this.lvChannelAssignment.Name = "lvChannelAssignment";
            this.lvChannelAssignment.UseCompatibleStateImageBehavior = false;
            this.lvChannelAssignment.View = System.Windows.Forms.View.Details;
            // 
            // chname
            // 
            resources.ApplyResources(this.chname, "chname");
            // 
            // chCreatorChannel
            // 
            resources.ApplyResources(this.chCreatorChannel, "chCreatorChannel");
            // 
            // chSensor
            // 
            resources.ApplyResources(this.chSensor, "chSensor");
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            // 
            // btnPrintPreview
            // 
            resources.ApplyResources(this.btnPrintPreview, "btnPrintPreview");
            this.btnPrintPreview.Name = "btnPrintPreview";
            this.btnPrintPreview.UseVisualStyleBackColor = true;
            // 
            // lblDetail
            // 
            resources.ApplyResources(this.lblDetail, "lblDetail");
            this.lblDetail.Name = "lblDetail";
            // 
            // cmbDetail
            // 
            resources.ApplyResources(this.cmbDetail, "cmbDetail");
            this.cmbDetail.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDetail.FormattingEnabled = true;
            this.cmbDetail.Name = "cmbDetail";
            // 
            // chUserDefinedName
            // 
            resources.ApplyResources(this.chUserDefinedName, "chUserDefinedName");
            // 
            // ChannelAssignmentForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.cmbDetail);
            this.Controls.Add(this.lblDetail);
            this.Controls.Add(this.btnPrintPreview);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.lvChannelAssignment);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChannelAssignmentForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView lvChannelAssignment;
        private System.Windows.Forms.ColumnHeader chname;
        private System.Windows.Forms.ColumnHeader chCreatorChannel;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnPrintPreview;
        private System.Windows.Forms.Label lblDetail;
        private System.Windows.Forms.ComboBox cmbDetail;
        private System.Windows.Forms.ColumnHeader chSensor;
        private System.Windows.Forms.ColumnHeader chUserDefinedName;
    }
}
