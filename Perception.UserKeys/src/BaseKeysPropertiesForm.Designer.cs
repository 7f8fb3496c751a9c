namespace Perception.UserKeys
{
    partial class BaseKeysPropertiesForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseKeysPropertiesForm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.generalPropertiesEditor1 = new GeneralPropertiesEditor();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteKeyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowAboveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowBelowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnToTheLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnToTheRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.columnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadFromToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.generalPropertiesEditor1);
            // 
            // generalPropertiesEditor1
            // 
            this.generalPropertiesEditor1.KeyContainer = null;
            resources.ApplyResources(this.generalPropertiesEditor1, "generalPropertiesEditor1");
            this.generalPropertiesEditor1.Name = "generalPropertiesEditor1";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyKeyToolStripMenuItem,
            this.pasteKeyToolStripMenuItem,
            this.toolStripSeparator1,
            this.addToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator2,
            this.saveAsToolStripMenuItem,
            this.loadFromToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // copyKeyToolStripMenuItem
            // 
            this.copyKeyToolStripMenuItem.Name = "copyKeyToolStripMenuItem";
            resources.ApplyResources(this.copyKeyToolStripMenuItem, "copyKeyToolStripMenuItem");
            this.copyKeyToolStripMenuItem.Click += new System.EventHandler(this.copyKeyToolStripMenuItem_Click);
            // 
            // pasteKeyToolStripMenuItem
            // 
            this.pasteKeyToolStripMenuItem.Name = "pasteKeyToolStripMenuItem";
            resources.ApplyResources(this.pasteKeyToolStripMenuItem, "pasteKeyToolStripMenuItem");
            this.pasteKeyToolStripMenuItem.Click += new System.EventHandler(this.pasteKeyToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rowAboveToolStripMenuItem,
            this.rowBelowToolStripMenuItem,
            this.columnToTheLeftToolStripMenuItem,
            this.columnToTheRightToolStripMenuItem});
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            resources.ApplyResources(this.addToolStripMenuItem, "addToolStripMenuItem");
            // 
            // rowAboveToolStripMenuItem
            // 
            this.rowAboveToolStripMenuItem.Image = global::Perception.UserKeys.Properties.Resources.RowAbove_16x16;
            this.rowAboveToolStripMenuItem.Name = "rowAboveToolStripMenuItem";
            resources.ApplyResources(this.rowAboveToolStripMenuItem, "rowAboveToolStripMenuItem");
            this.rowAboveToolStripMenuItem.Click += new System.EventHandler(this.rowAboveToolStripMenuItem_Click);
            // 
            // rowBelowToolStripMenuItem
            // 
            this.rowBelowToolStripMenuItem.Image = global::Perception.UserKeys.Properties.Resources.RowBelow_16x16;
            this.rowBelowToolStripMenuItem.Name = "rowBelowToolStripMenuItem";
            resources.ApplyResources(this.rowBelowToolStripMenuItem, "rowBelowToolStripMenuItem");
            this.rowBelowToolStripMenuItem.Click += new System.EventHandler(this.rowBelowToolStripMenuItem_Click);
            // 
            // columnToTheLeftToolStripMenuItem
            // 
            this.columnToTheLeftToolStripMenuItem.Image = global::Perception.UserKeys.Properties.Resources.ColumnToTheLeft_16x16;
            this.columnToTheLeftToolStripMenuItem.Name = "columnToTheLeftToolStripMenuItem";
            resources.ApplyResources(this.columnToTheLeftToolStripMenuItem, "columnToTheLeftToolStripMenuItem");
            this.columnToTheLeftToolStripMenuItem.Click += new System.EventHandler(this.columnToTheLeftToolStripMenuItem_Click);
            // 
            // columnToTheRightToolStripMenuItem
            // 
            this.columnToTheRightToolStripMenuItem.Image = global::Perception.UserKeys.Properties.Resources.ColumnToTheRight_16x16;
            this.columnToTheRightToolStripMenuItem.Name = "columnToTheRightToolStripMenuItem";
            resources.ApplyResources(this.columnToTheRightToolStripMenuItem, "columnToTheRightToolStripMenuItem");
            this.columnToTheRightToolStripMenuItem.Click += new System.EventHandler(this.columnToTheRightToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rowToolStripMenuItem,
            this.columnToolStripMenuItem});
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            // 
            // rowToolStripMenuItem
            // 
            this.rowToolStripMenuItem.Image = global::Perception.UserKeys.Properties.Resources.DeleteRow_16x16;
            this.rowToolStripMenuItem.Name = "rowToolStripMenuItem";
            resources.ApplyResources(this.rowToolStripMenuItem, "rowToolStripMenuItem");
            this.rowToolStripMenuItem.Click += new System.EventHandler(this.rowToolStripMenuItem_Click);
            // 
            // columnToolStripMenuItem
            // 
            this.columnToolStripMenuItem.Image = global::Perception.UserKeys.Properties.Resources.DeleteColumn_16x16;
            this.columnToolStripMenuItem.Name = "columnToolStripMenuItem";
            resources.ApplyResources(this.columnToolStripMenuItem, "columnToolStripMenuItem");
            this.columnToolStripMenuItem.Click += new System.EventHandler(this.columnToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // loadFromToolStripMenuItem
            // 
            this.loadFromToolStripMenuItem.Name = "loadFromToolStripMenuItem";
            resources.ApplyResources(this.loadFromToolStripMenuItem, "loadFromToolStripMenuItem");
            this.loadFromToolStripMenuItem.Click += new System.EventHandler(this.loadFromToolStripMenuItem_Click);
            // 
            // BaseKeysPropertiesForm
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseKeysPropertiesForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.UserKeysPropertiesForm_Load);
            this.Shown += new System.EventHandler(this.BaseKeysPropertiesForm_Shown);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ToolStripMenuItem copyKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteKeyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rowAboveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rowBelowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem columnToTheLeftToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem columnToTheRightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem columnToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadFromToolStripMenuItem;
        protected System.Windows.Forms.SplitContainer splitContainer1;
        protected GeneralPropertiesEditor generalPropertiesEditor1;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    }
}
