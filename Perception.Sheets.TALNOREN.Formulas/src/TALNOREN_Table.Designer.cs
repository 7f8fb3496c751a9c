namespace Perception.Sheets.TALNOREN.Formulas
{
    partial class TALNOREN_Table
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TALNOREN_Table));
            this.table1 = new Perception.Components.Table();
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.loaddefaultTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadFromToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // table1
            // 
            this.table1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.table1, "table1");
            this.table1.Name = "table1";
            this.table1.Restrictions = Perception.RestrictionsType.None;
            this.table1.RestrictionsID_Callback = null;
            this.table1.UserName = "TALNOREN Table";
            // 
            // panel1
            // 
            this.panel1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loaddefaultTableToolStripMenuItem,
            this.saveToToolStripMenuItem,
            this.loadFromToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // loaddefaultTableToolStripMenuItem
            // 
            this.loaddefaultTableToolStripMenuItem.Name = "loaddefaultTableToolStripMenuItem";
            resources.ApplyResources(this.loaddefaultTableToolStripMenuItem, "loaddefaultTableToolStripMenuItem");
            this.loaddefaultTableToolStripMenuItem.Click += new System.EventHandler(this.loaddefaultTableToolStripMenuItem_Click);
            // 
            // saveToToolStripMenuItem
            // 
            this.saveToToolStripMenuItem.Name = "saveToToolStripMenuItem";
            resources.ApplyResources(this.saveToToolStripMenuItem, "saveToToolStripMenuItem");
            this.saveToToolStripMenuItem.Click += new System.EventHandler(this.saveToToolStripMenuItem_Click);
            // 
            // loadFromToolStripMenuItem
            // 
            this.loadFromToolStripMenuItem.Name = "loadFromToolStripMenuItem";
            resources.ApplyResources(this.loadFromToolStripMenuItem, "loadFromToolStripMenuItem");
            this.loadFromToolStripMenuItem.Click += new System.EventHandler(this.loadFromToolStripMenuItem_Click);
            // 
            // TALNOREN_Table
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.table1);
            this.Controls.Add(this.panel1);
            this.Name = "TALNOREN_Table";
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem loadFromToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loaddefaultTableToolStripMenuItem;
        internal Perception.Components.Table table1;
    }
}
