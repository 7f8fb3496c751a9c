namespace Perception.Sheets.PowerWizard.Controls
{
    partial class SetpointsEditorControl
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
            if (disposing && (_recordingManager != null))
            {
                _recordingManager.RecordingOpenend -= new Perception.ILO.Engine.Interfaces.RecordingHandler(RecordingManager_RecordingOpenend);
                _recordingManager.RecordingClosed -= new Perception.ILO.Engine.Interfaces.RecordingHandler(RecordingManager_RecordingClosed);
                _recordingManager = null;
            }
            this.Disposed -= new System.EventHandler(SetpointsEditorControl_Disposed);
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
            this.cbMapVisible = new System.Windows.Forms.CheckBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.setpointMap = new Perception.PowerWizard.SetpointMapControl();
            this.setpointTable = new Perception.PowerWizard.SetpointTableControl();
            this.lblName = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.cmbSetpoints = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbMapVisible
            // 
            this.cbMapVisible.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbMapVisible.Appearance = System.Windows.Forms.Appearance.Button;
            this.cbMapVisible.BackgroundImage = global::Perception.PowerWizard.Properties.Resources.Heatmap_32x32;
            this.cbMapVisible.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.cbMapVisible.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbMapVisible.Location = new System.Drawing.Point(671, 3);
            this.cbMapVisible.Name = "cbMapVisible";
            this.cbMapVisible.Size = new System.Drawing.Size(32, 32);
            this.cbMapVisible.TabIndex = 2;
            this.cbMapVisible.UseCompatibleTextRendering = true;
            this.toolTip.SetToolTip(this.cbMapVisible, "Show/Hide Setpoint Map");
            this.cbMapVisible.CheckedChanged += new System.EventHandler(this.cbMapVisible_CheckedChanged);
            // 
            // splitContainer
            // 
            this.splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer.Location = new System.Drawing.Point(3, 41);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.setpointMap);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.setpointTable);
            this.splitContainer.Size = new System.Drawing.Size(700, 442);
            this.splitContainer.SplitterDistance = 348;
            this.splitContainer.TabIndex = 3;
            // 
            // setpointMap
            // 
            this.setpointMap.AllowDrop = true;
            this.setpointMap.BackColor = System.Drawing.Color.White;
            this.setpointMap.CloseEnabled = false;
            this.setpointMap.ComponentVisible = true;
            this.setpointMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setpointMap.HeaderVisible = true;
            this.setpointMap.Location = new System.Drawing.Point(0, 0);
            this.setpointMap.Name = "setpointMap";
            this.setpointMap.PropertiesEnabled = false;
            this.setpointMap.Restrictions = Perception.RestrictionsType.None;
            this.setpointMap.RestrictionsID_Callback = null;
            this.setpointMap.Size = new System.Drawing.Size(348, 442);
            this.setpointMap.TabIndex = 0;
            this.setpointMap.UserName = "Setpoint Map";
            // 
            // setpointTable
            // 
            this.setpointTable.AllowDrop = true;
            this.setpointTable.BackColor = System.Drawing.SystemColors.Control;
            this.setpointTable.CloseEnabled = false;
            this.setpointTable.ComponentVisible = true;
            this.setpointTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setpointTable.HeaderVisible = true;
            this.setpointTable.Location = new System.Drawing.Point(0, 0);
            this.setpointTable.Name = "setpointTable";
            this.setpointTable.PropertiesEnabled = false;
            this.setpointTable.Restrictions = Perception.RestrictionsType.None;
            this.setpointTable.RestrictionsID_Callback = null;
            this.setpointTable.Size = new System.Drawing.Size(348, 442);
            this.setpointTable.TabIndex = 0;
            this.setpointTable.UserName = "Setpoint Table";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.BackColor = System.Drawing.Color.Transparent;
            this.lblName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblName.Location = new System.Drawing.Point(3, 13);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // cmbSetpoints
            // 
            this.cmbSetpoints.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSetpoints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSetpoints.FormattingEnabled = true;
            this.cmbSetpoints.Location = new System.Drawing.Point(47, 10);
            this.cmbSetpoints.Name = "cmbSetpoints";
            this.cmbSetpoints.Size = new System.Drawing.Size(618, 21);
            this.cmbSetpoints.TabIndex = 4;
            this.cmbSetpoints.SelectedIndexChanged += new System.EventHandler(this.CmbSetpoints_SelectedIndexChanged);
            // 
            // SetpointsEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbSetpoints);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.cbMapVisible);
            this.Controls.Add(this.lblName);
            this.Name = "SetpointsEditorControl";
            this.Size = new System.Drawing.Size(706, 486);
            this.Load += new System.EventHandler(this.SetpointsEditor_Load);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private Perception.PowerWizard.SetpointTableControl setpointTable;
        private Perception.PowerWizard.SetpointMapControl setpointMap;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.CheckBox cbMapVisible;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ComboBox cmbSetpoints;
    }
}
