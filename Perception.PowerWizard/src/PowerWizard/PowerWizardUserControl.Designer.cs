using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    partial class PowerWizardUserControl
    {
        /// <summary>Required method for Designer support.</summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardUserControl));
            this.cmsPowerWizard = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiLoadSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveSetupAs = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiClearSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSelectApplication = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiUserDefinedNaming = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiChannelAssignment = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiLoadFormulasFromActiveRecording = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiGettingStarted = new System.Windows.Forms.ToolStripMenuItem();
            this.DynamicToolstrip = new System.Windows.Forms.ToolStrip();
            this.tsbLoadSetup = new System.Windows.Forms.ToolStripButton();
            this.tsbSaveSetupAs = new System.Windows.Forms.ToolStripButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.taskPanel = new Perception.Controls.Extended_Controls.GradientPanel();
            this.taskpanelComment = new Perception.PowerWizard.CommentControl();
            this.taskpanelSetpointFile = new Perception.PowerWizard.SetpointFileControl();
            this.taskpanelScreenLayout = new Perception.PowerWizard.ScreenLayoutControl();
            this.taskPanelActiveItem = new Perception.PowerWizard.ActiveItemControl();
            this.taskPanelSettings = new Perception.PowerWizard.SettingsControl();
            this.taskpanelDeploy = new Perception.PowerWizard.DeployControl();
            this.taskpanelAcquisitionSetup = new Perception.PowerWizard.AcquisitionSetupControl();
            this.taskpanelAcquisition = new Perception.PowerWizard.AcquisitionControl();
            this.taskpanelExperimentName = new Perception.Controls.Aquisition_Control.Controls.ExperimentNameControl();
            this.splitContainer = new Perception.Controls.DoubleBufferedThreeStateCollapsableSplitContainer();
            this.canvas = new Perception.PowerWizard.Canvas();
            this._liveProperties = new Perception.PowerWizard.LiveControl();
            this.tsmiLoadSetpointCollections = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiCloseSetpointCollections = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSaveSetpointCollections = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiEditSetpointCollections = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsPowerWizard.SuspendLayout();
            this.DynamicToolstrip.SuspendLayout();
            this.taskPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsPowerWizard
            // 
            this.cmsPowerWizard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiLoadSetup,
            this.tsmiSaveSetupAs,
            this.tsmiClearSetup,
            this.toolStripSeparator1,
            this.tsmiSelectApplication,
            this.toolStripSeparator3,
            this.tsmiUserDefinedNaming,
            this.tsmiChannelAssignment,
            this.toolStripSeparator2,
            this.tsmiLoadSetpointCollections,
            this.tsmiSaveSetpointCollections,
            this.tsmiCloseSetpointCollections,
            this.tsmiEditSetpointCollections,
            this.toolStripSeparator5,
            this.tsmiLoadFormulasFromActiveRecording,
            this.toolStripSeparator4,
            this.tsmiGettingStarted});
            resources.ApplyResources(this.cmsPowerWizard, "cmsPowerWizard");
            this.cmsPowerWizard.Name = "cmsPowerWizard";
            // 
            // tsmiLoadSetup
            // 
            this.tsmiLoadSetup.Image = global::Perception.PowerWizard.Properties.Resources.Open_ePower;
            resources.ApplyResources(this.tsmiLoadSetup, "tsmiLoadSetup");
            this.tsmiLoadSetup.Name = "tsmiLoadSetup";
            this.tsmiLoadSetup.Click += new System.EventHandler(this.tsmiLoadSetup_Click);
            // 
            // tsmiSaveSetupAs
            // 
            this.tsmiSaveSetupAs.Image = global::Perception.PowerWizard.Properties.Resources.SaveAs_ePower;
            resources.ApplyResources(this.tsmiSaveSetupAs, "tsmiSaveSetupAs");
            this.tsmiSaveSetupAs.Name = "tsmiSaveSetupAs";
            this.tsmiSaveSetupAs.Click += new System.EventHandler(this.tsmiSaveSetupAs_Click);
            // 
            // tsmiClearSetup
            // 
            this.tsmiClearSetup.Image = global::Perception.PowerWizard.Properties.Resources.RevertToDefaultSetup;
            resources.ApplyResources(this.tsmiClearSetup, "tsmiClearSetup");
            this.tsmiClearSetup.Name = "tsmiClearSetup";
            this.tsmiClearSetup.Click += new System.EventHandler(this.tsmiClearSetup_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // tsmiSelectApplication
            // 
            this.tsmiSelectApplication.Name = "tsmiSelectApplication";
            resources.ApplyResources(this.tsmiSelectApplication, "tsmiSelectApplication");
            this.tsmiSelectApplication.Click += new System.EventHandler(this.tsmiSelectApplication_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsmiUserDefinedNaming
            // 
            this.tsmiUserDefinedNaming.Name = "tsmiUserDefinedNaming";
            resources.ApplyResources(this.tsmiUserDefinedNaming, "tsmiUserDefinedNaming");
            this.tsmiUserDefinedNaming.Click += new System.EventHandler(this.tsmiUserDefinedNaming_Click);
            // 
            // tsmiChannelAssignment
            // 
            this.tsmiChannelAssignment.Name = "tsmiChannelAssignment";
            resources.ApplyResources(this.tsmiChannelAssignment, "tsmiChannelAssignment");
            this.tsmiChannelAssignment.Click += new System.EventHandler(this.tsmiChannelAssignment_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // tsmiLoadFormulasFromActiveRecording
            // 
            this.tsmiLoadFormulasFromActiveRecording.Name = "tsmiLoadFormulasFromActiveRecording";
            resources.ApplyResources(this.tsmiLoadFormulasFromActiveRecording, "tsmiLoadFormulasFromActiveRecording");
            this.tsmiLoadFormulasFromActiveRecording.Click += new System.EventHandler(this.tsmiLoadFormulasFromActiveRecording_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tsmiGettingStarted
            // 
            this.tsmiGettingStarted.Name = "tsmiGettingStarted";
            resources.ApplyResources(this.tsmiGettingStarted, "tsmiGettingStarted");
            this.tsmiGettingStarted.Click += new System.EventHandler(this.tsmiGettingStarted_Click);
            // 
            // DynamicToolstrip
            // 
            this.DynamicToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbLoadSetup,
            this.tsbSaveSetupAs});
            resources.ApplyResources(this.DynamicToolstrip, "DynamicToolstrip");
            this.DynamicToolstrip.Name = "DynamicToolstrip";
            // 
            // tsbLoadSetup
            // 
            this.tsbLoadSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLoadSetup.Image = global::Perception.PowerWizard.Properties.Resources.Open_ePower;
            this.tsbLoadSetup.Name = "tsbLoadSetup";
            resources.ApplyResources(this.tsbLoadSetup, "tsbLoadSetup");
            this.tsbLoadSetup.Click += new System.EventHandler(this.tsmiLoadSetup_Click);
            // 
            // tsbSaveSetupAs
            // 
            this.tsbSaveSetupAs.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSaveSetupAs.Image = global::Perception.PowerWizard.Properties.Resources.SaveAs_ePower;
            this.tsbSaveSetupAs.Name = "tsbSaveSetupAs";
            resources.ApplyResources(this.tsbSaveSetupAs, "tsbSaveSetupAs");
            this.tsbSaveSetupAs.Click += new System.EventHandler(this.tsmiSaveSetupAs_Click);
            // 
            // taskPanel
            // 
            resources.ApplyResources(this.taskPanel, "taskPanel");
            this.taskPanel.Controls.Add(this.taskpanelComment);
            this.taskPanel.Controls.Add(this.taskpanelSetpointFile);
            this.taskPanel.Controls.Add(this.taskpanelScreenLayout);
            this.taskPanel.Controls.Add(this.taskPanelActiveItem);
            this.taskPanel.Controls.Add(this.taskPanelSettings);
            this.taskPanel.Controls.Add(this.taskpanelDeploy);
            this.taskPanel.Controls.Add(this.taskpanelAcquisitionSetup);
            this.taskPanel.Controls.Add(this.taskpanelAcquisition);
            this.taskPanel.Controls.Add(this.taskpanelExperimentName);
            this.taskPanel.Name = "taskPanel";
            // 
            // taskpanelComment
            // 
            resources.ApplyResources(this.taskpanelComment, "taskpanelComment");
            this.taskpanelComment.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelComment.Name = "taskpanelComment";
            // 
            // taskpanelSetpointFile
            // 
            resources.ApplyResources(this.taskpanelSetpointFile, "taskpanelSetpointFile");
            this.taskpanelSetpointFile.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelSetpointFile.Name = "taskpanelSetpointFile";
            // 
            // taskpanelScreenLayout
            // 
            resources.ApplyResources(this.taskpanelScreenLayout, "taskpanelScreenLayout");
            this.taskpanelScreenLayout.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelScreenLayout.Name = "taskpanelScreenLayout";
            // 
            // taskPanelActiveItem
            // 
            resources.ApplyResources(this.taskPanelActiveItem, "taskPanelActiveItem");
            this.taskPanelActiveItem.BackColor = System.Drawing.Color.Transparent;
            this.taskPanelActiveItem.Name = "taskPanelActiveItem";
            // 
            // taskPanelSettings
            // 
            resources.ApplyResources(this.taskPanelSettings, "taskPanelSettings");
            this.taskPanelSettings.BackColor = System.Drawing.Color.Transparent;
            this.taskPanelSettings.Name = "taskPanelSettings";
            // 
            // taskpanelDeploy
            // 
            resources.ApplyResources(this.taskpanelDeploy, "taskpanelDeploy");
            this.taskpanelDeploy.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelDeploy.Name = "taskpanelDeploy";
            // 
            // taskpanelAcquisitionSetup
            // 
            resources.ApplyResources(this.taskpanelAcquisitionSetup, "taskpanelAcquisitionSetup");
            this.taskpanelAcquisitionSetup.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelAcquisitionSetup.Name = "taskpanelAcquisitionSetup";
            // 
            // taskpanelAcquisition
            // 
            resources.ApplyResources(this.taskpanelAcquisition, "taskpanelAcquisition");
            this.taskpanelAcquisition.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelAcquisition.Name = "taskpanelAcquisition";
            // 
            // taskpanelExperimentName
            // 
            resources.ApplyResources(this.taskpanelExperimentName, "taskpanelExperimentName");
            this.taskpanelExperimentName.BackColor = System.Drawing.Color.Transparent;
            this.taskpanelExperimentName.Collapsed = false;
            this.taskpanelExperimentName.Name = "taskpanelExperimentName";
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.Collapsable = true;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.canvas);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this._liveProperties);
            // 
            // canvas
            // 
            resources.ApplyResources(this.canvas, "canvas");
            this.canvas.Name = "canvas";
            // 
            // _liveProperties
            // 
            resources.ApplyResources(this._liveProperties, "_liveProperties");
            this._liveProperties.Name = "_liveProperties";
            // 
            // tsmiLoadSetpointCollections
            // 
            this.tsmiLoadSetpointCollections.Name = "tsmiLoadSetpointCollections";
            resources.ApplyResources(this.tsmiLoadSetpointCollections, "tsmiLoadSetpointCollections");
            this.tsmiLoadSetpointCollections.Click += new System.EventHandler(this.tsmiLoadSetpointCollections_Click);
            // 
            // tsmiCloseSetpointCollections
            // 
            this.tsmiCloseSetpointCollections.Name = "tsmiCloseSSetpointCollections";
            resources.ApplyResources(this.tsmiCloseSetpointCollections, "tsmiCloseSetpointCollections");
            this.tsmiCloseSetpointCollections.Click += new System.EventHandler(this.tsmiCloseSetpointCollections_Click);
            // 
            // tsmiSaveSetpointCollections
            // 
            this.tsmiSaveSetpointCollections.Name = "tsmiSaveSetpointCollections";
            resources.ApplyResources(this.tsmiSaveSetpointCollections, "tsmiSaveSetpointCollections");
            this.tsmiSaveSetpointCollections.Click += new System.EventHandler(this.tsmiSaveSetpointCollections_Click);
            // 
            // tsmiEditSetpointCollections
            // 
            this.tsmiEditSetpointCollections.Name = "tsmiEditSetpointCollections";
            resources.ApplyResources(this.tsmiEditSetpointCollections, "tsmiEditSetpointCollections");
            this.tsmiEditSetpointCollections.Click += new System.EventHandler(this.tsmiEditSetpointCollections_Click);
            // 
            // PowerWizardUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DynamicToolstrip);
            this.Controls.Add(this.taskPanel);
            this.Controls.Add(this.splitContainer);
            this.Name = "PowerWizardUserControl";
            this.cmsPowerWizard.ResumeLayout(false);
            this.DynamicToolstrip.ResumeLayout(false);
            this.DynamicToolstrip.PerformLayout();
            this.taskPanel.ResumeLayout(false);
            this.taskPanel.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
