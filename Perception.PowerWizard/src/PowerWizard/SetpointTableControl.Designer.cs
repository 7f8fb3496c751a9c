namespace Perception.PowerWizard
{
    partial class SetpointTableControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetpointTableControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiDeleteMe = new Perception.Controls.ClonableToolStripMenuItem();
            this.tsmiProperties = new Perception.Controls.ClonableToolStripMenuItem();
            this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLinkedLabel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.efficiencyTable = new EfficiencyTable();
            this.tlpInfo = new System.Windows.Forms.TableLayoutPanel();
            this.lblTypeSetpointCollections = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.componentHeader1 = new Perception.Controls.Extended_Controls.Header.ComponentHeader();
            this.contextMenuStrip.SuspendLayout();
            this.pnlMain.SuspendLayout();
            this.tlpInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.AllowDrop = true;
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiDeleteMe,
            this.tsmiProperties});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // tsmiDeleteMe
            // 
            resources.ApplyResources(this.tsmiDeleteMe, "tsmiDeleteMe");
            this.tsmiDeleteMe.Image = global::Perception.PowerWizard.Properties.Resources.Delete_Icon_16x16;
            this.tsmiDeleteMe.Name = "tsmiDeleteMe";
            // 
            // tsmiProperties
            // 
            this.tsmiProperties.Image = global::Perception.PowerWizard.Properties.Resources.SetpointTable_Properties_16x16;
            this.tsmiProperties.Name = "tsmiProperties";
            resources.ApplyResources(this.tsmiProperties, "tsmiProperties");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BackColor = System.Drawing.SystemColors.Control;
            this.lblDescription.BorderColor = System.Drawing.Color.Black;
            this.lblDescription.Name = "lblDescription";
            // 
            // pnlMain
            // 
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Controls.Add(this.lblDescription);
            this.pnlMain.Controls.Add(this.efficiencyTable);
            this.pnlMain.Controls.Add(this.tlpInfo);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Resize += new System.EventHandler(this.SetpointTableControl_Resize);
            // 
            // efficiencyTable
            // 
            this.efficiencyTable.BackColor = System.Drawing.SystemColors.Control;
            this.efficiencyTable.CloseEnabled = false;
            this.efficiencyTable.ComponentVisible = true;
            resources.ApplyResources(this.efficiencyTable, "efficiencyTable");
            this.efficiencyTable.HeaderVisible = true;
            this.efficiencyTable.MinimumRowCount = 100;
            this.efficiencyTable.Name = "efficiencyTable";
            this.efficiencyTable.PropertiesEnabled = false;
            this.efficiencyTable.Restrictions = RestrictionsType.None;
            this.efficiencyTable.RestrictionsID_Callback = null;
            this.efficiencyTable.ShowContextMenu = false;
            this.efficiencyTable.ShowControlName = false;
            this.efficiencyTable.TableColumnCount = 1;
            this.efficiencyTable.TableLocked = true;
            this.efficiencyTable.TableRowCount = 1;
            this.efficiencyTable.UserName = "UserTable";
            // 
            // tlpInfo
            // 
            resources.ApplyResources(this.tlpInfo, "tlpInfo");
            this.tlpInfo.BackColor = System.Drawing.SystemColors.Control;
            this.tlpInfo.Controls.Add(this.lblTypeSetpointCollections, 1, 0);
            this.tlpInfo.Controls.Add(this.lblType, 0, 0);
            this.tlpInfo.Name = "tlpInfo";
            // 
            // lblTypeSetpointCollections
            // 
            resources.ApplyResources(this.lblTypeSetpointCollections, "lblTypeSetpointCollections");
            this.lblTypeSetpointCollections.Name = "lblTypeSetpointCollections";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.componentHeader1;
            // 
            // SetpointTableControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.pnlMain);
            this.Name = "SetpointTableControl";
            resources.ApplyResources(this, "$this");
            this.contextMenuStrip.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.tlpInfo.ResumeLayout(false);
            this.tlpInfo.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private EfficiencyTable efficiencyTable;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private Perception.Controls.ClonableToolStripMenuItem tsmiDeleteMe;
        private Perception.Controls.Extended_Controls.BorderedLinkedLabel lblDescription;
        private System.Windows.Forms.Panel pnlMain;
        private Perception.Controls.ClonableToolStripMenuItem tsmiProperties;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Perception.Controls.Extended_Controls.Header.ComponentHeader componentHeader1;
        private System.Windows.Forms.TableLayoutPanel tlpInfo;
        private System.Windows.Forms.Label lblTypeSetpointCollections;
        private System.Windows.Forms.Label lblType;
    }
}
