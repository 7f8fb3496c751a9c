namespace Perception.SensorImporter
{
    partial class SourceGrid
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SourceGrid));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblSourceFile = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.sensorTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.voltageTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.carrierFrequencyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.thermoCoupleTypeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlGetStarted = new System.Windows.Forms.Panel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.dataGridView1 = new SensorGrid(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.pnlGetStarted.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSourceFile
            // 
            resources.ApplyResources(this.lblSourceFile, "lblSourceFile");
            this.lblSourceFile.Name = "lblSourceFile";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sensorTypeToolStripMenuItem,
            this.voltageTypeToolStripMenuItem,
            this.carrierFrequencyToolStripMenuItem,
            this.thermoCoupleTypeToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // sensorTypeToolStripMenuItem
            // 
            this.sensorTypeToolStripMenuItem.Name = "sensorTypeToolStripMenuItem";
            resources.ApplyResources(this.sensorTypeToolStripMenuItem, "sensorTypeToolStripMenuItem");
            this.sensorTypeToolStripMenuItem.Click += new System.EventHandler(this.sensorTypeToolStripMenuItem_Click);
            // 
            // voltageTypeToolStripMenuItem
            // 
            this.voltageTypeToolStripMenuItem.Name = "voltageTypeToolStripMenuItem";
            resources.ApplyResources(this.voltageTypeToolStripMenuItem, "voltageTypeToolStripMenuItem");
            this.voltageTypeToolStripMenuItem.Click += new System.EventHandler(this.voltageTypeToolStripMenuItem_Click);
            // 
            // carrierFrequencyToolStripMenuItem
            // 
            this.carrierFrequencyToolStripMenuItem.Name = "carrierFrequencyToolStripMenuItem";
            resources.ApplyResources(this.carrierFrequencyToolStripMenuItem, "carrierFrequencyToolStripMenuItem");
            this.carrierFrequencyToolStripMenuItem.Click += new System.EventHandler(this.carrierFrequencyToolStripMenuItem_Click);
            // 
            // thermoCoupleTypeToolStripMenuItem
            // 
            this.thermoCoupleTypeToolStripMenuItem.Name = "thermoCoupleTypeToolStripMenuItem";
            resources.ApplyResources(this.thermoCoupleTypeToolStripMenuItem, "thermoCoupleTypeToolStripMenuItem");
            this.thermoCoupleTypeToolStripMenuItem.Click += new System.EventHandler(this.thermoCoupleTypeToolStripMenuItem_Click);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pnlGetStarted
            // 
            this.pnlGetStarted.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.pnlGetStarted.Controls.Add(this.label1);
            resources.ApplyResources(this.pnlGetStarted, "pnlGetStarted");
            this.pnlGetStarted.Name = "pnlGetStarted";
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.lblSourceFile);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.ColumnHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            // 
            // SourceGrid
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlGetStarted);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.dataGridView1);
            this.Name = "SourceGrid";
            this.Load += new System.EventHandler(this.SourceGrid_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlGetStarted.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblSourceFile;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem sensorTypeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem voltageTypeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem carrierFrequencyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem thermoCoupleTypeToolStripMenuItem;
        internal SensorGrid dataGridView1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlGetStarted;
        private System.Windows.Forms.Panel pnlHeader;
    }
}
