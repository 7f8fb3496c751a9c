using System.ComponentModel;

namespace Perception.PowerWizard
{
    using System.Windows.Forms;
    using Perception.Controls;
    using Components;
    using Perception.PowerWizard.Properties;
    using System.Windows.Forms.Integration;
    using Perception.Controls.Extended_Controls;
    using Perception.Controls.Extended_Controls.Header;
    
    partial class SetpointMapControl
    {
        #region protected methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion protected methods

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetpointMapControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlMain = new Panel();
            this.lblDescription = new BorderedLinkedLabel();
            this.imgEfficiencyMap = new Perception.Components.Image();
            this.tlpInfo = new TableLayoutPanel();
            this.lblTypeSetpointCollections = new Label();
            this.lblType = new Label();
            this.elementHost1 = new ElementHost();
            this.componentHeader1 = new ComponentHeader();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.tsmiDeleteMe = new ClonableToolStripMenuItem();
            this.tsmiProperties = new ClonableToolStripMenuItem();
            this.pnlInfo = new Panel();
            this.pnlMain.SuspendLayout();
            this.tlpInfo.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Controls.Add(this.lblDescription);
            this.pnlMain.Controls.Add(this.imgEfficiencyMap);
            this.pnlMain.Controls.Add(this.pnlInfo);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.MouseDown += OnImageMouseClick;
            this.pnlMain.Resize += SetpointMapControl_Resize;
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.BackColor = System.Drawing.SystemColors.Control;
            this.lblDescription.BorderColor = System.Drawing.Color.Black;
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblDescription_MouseDown);
            this.lblDescription.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblDescription_MouseMove);
            this.lblDescription.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblDescription_MouseUp);
            // 
            // imgEfficiencyMap
            // 
            this.imgEfficiencyMap.AllowDrop = true;
            ((SheetComponent) this.imgEfficiencyMap).CloseEnabled = false;
            ((SheetComponent)this.imgEfficiencyMap).ComponentVisible = true;
            resources.ApplyResources(this.imgEfficiencyMap, "imgEfficiencyMap");
            ((SheetComponent)this.imgEfficiencyMap).HeaderVisible = false;
            this.imgEfficiencyMap.Name = "imgEfficiencyMap";
            ((SheetComponent) this.imgEfficiencyMap).PropertiesEnabled = false;
            ((SheetComponent) this.imgEfficiencyMap).Restrictions = Perception.RestrictionsType.Enabled;
            this.imgEfficiencyMap.RestrictionsID_Callback = null;
            this.imgEfficiencyMap.ShowContextMenu = false;
            ((SheetComponent)this.imgEfficiencyMap).UserName = "Image";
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
            this.tsmiDeleteMe.Image = global::Perception.PowerWizard.Properties.Resources.Delete_Icon_16x16;
            this.tsmiDeleteMe.Name = "tsmiDeleteMe";
            resources.ApplyResources(this.tsmiDeleteMe, "tsmiDeleteMe");
            // 
            // tsmiProperties
            // 
            this.tsmiProperties.Image = global::Perception.PowerWizard.Properties.Resources.SetpointMap_Properties_16x16;
            this.tsmiProperties.Name = "tsmiProperties";
            resources.ApplyResources(this.tsmiProperties, "tsmiProperties");
            // 
            // pnlInfo
            // 
            resources.ApplyResources(this.pnlInfo, "pnlInfo");
            this.pnlInfo.Controls.Add(this.tlpInfo);
            this.pnlInfo.Name = "pnlInfo";
            // 
            // SetpointMapControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.pnlMain);
            this.Name = "SetpointMapControl";
            resources.ApplyResources(this, "$this");
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.tlpInfo.ResumeLayout(false);
            this.tlpInfo.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
        
        #region Component Designer generated controls
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private Image imgEfficiencyMap;
        private BorderedLinkedLabel lblDescription;
        private Panel pnlMain;
        private ContextMenuStrip contextMenuStrip;
        private ClonableToolStripMenuItem tsmiDeleteMe;
        private ClonableToolStripMenuItem tsmiProperties;
        private ElementHost elementHost1;
        private ComponentHeader componentHeader1;
        private TableLayoutPanel tlpInfo;
        private Label lblTypeSetpointCollections;
        private Label lblType;
        private Panel pnlInfo;
        #endregion Component Designer generated controls
    }
}
