/*
 * Dialog for a space vector's output options: four check boxes start from the given settings, and
 * OK copies their states into the four Calculate properties for the caller to read. The settings
 * object is only read, and Cancel leaves the properties at false.
 */
using System;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.Common.ExtensionMethods;

namespace Perception.PowerWizard
{
    public class SpaceVectorSetup : Form
    {
        /// <summary>
        /// Only read in the constructor to preset the check boxes; nothing is written back to it.
        /// </summary>
        private readonly ISpaceVectorSettings _settings;

        #region Form

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cbCalcCurrentAlpha;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox cbCalcCurrentBeta;
        private System.Windows.Forms.CheckBox cbCalculateCurrentAngle;
        private System.Windows.Forms.CheckBox cbCalculateVoltageAngle;
        private System.Windows.Forms.Label lblOutputSettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        #endregion Form

        #region Public Member Functions

        /// <summary>
        /// The settings must not be null, since their values are read right away; identifier is
        /// formatted into the caption resource string.
        /// </summary>
        public SpaceVectorSetup(ISpaceVectorSettings cachedSpaceVectorChanges, string identifier)
        {
            InitializeComponent();

            _settings = cachedSpaceVectorChanges;

            Text = string.Format(Properties.Resources.IDS_CAPTION_SPCEVECTOR_SETUP, identifier);

            cbCalcCurrentAlpha.Checked = _settings.CalculateCurrentAlpha;
            cbCalcCurrentBeta.Checked = _settings.CalculateCurrentBeta;
            cbCalculateCurrentAngle.Checked = _settings.CalculateCurrentAngle;
            cbCalculateVoltageAngle.Checked = _settings.CalculateVoltageAngle;
        }

        #endregion Public Member Functions

        #region Public Properties

        /// <summary>
        /// False until OK is clicked; after Cancel they stay false whatever the settings held, so
        /// callers should read them only on DialogResult.OK.
        /// </summary>
        internal bool CalculateCurrentAlpha { get; set; }
        internal bool CalculateCurrentBeta { get; set; }
        internal bool CalculateCurrentAngle { get; set; }
        internal bool CalculateVoltageAngle { get; set; }

        #endregion Public Properties

        #region Event Handlers

        /// <summary>
        /// Runs on OK, whose DialogResult then closes the dialog with OK; Cancel has no handler, so
        /// nothing is copied.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            CalculateCurrentAlpha = cbCalcCurrentAlpha.Checked;
            CalculateCurrentBeta = cbCalcCurrentBeta.Checked;
            CalculateCurrentAngle = cbCalculateCurrentAngle.Checked;
            CalculateVoltageAngle = cbCalculateVoltageAngle.Checked;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never creates components, so it stays null and only the
            // base disposal runs.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    components = null;
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpaceVectorSetup));
            this.cbCalcCurrentAlpha = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbCalcCurrentBeta = new System.Windows.Forms.CheckBox();
            this.cbCalculateCurrentAngle = new System.Windows.Forms.CheckBox();
            this.cbCalculateVoltageAngle = new System.Windows.Forms.CheckBox();
            this.lblOutputSettings = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbCalcCurrentAlpha
            // 
            resources.ApplyResources(this.cbCalcCurrentAlpha, "cbCalcCurrentAlpha");
            this.cbCalcCurrentAlpha.Name = "cbCalcCurrentAlpha";
            this.cbCalcCurrentAlpha.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbCalcCurrentBeta
            // 
            resources.ApplyResources(this.cbCalcCurrentBeta, "cbCalcCurrentBeta");
            this.cbCalcCurrentBeta.Name = "cbCalcCurrentBeta";
            this.cbCalcCurrentBeta.UseVisualStyleBackColor = true;
            // 
            // cbCalculateCurrentAngle
            // 
            resources.ApplyResources(this.cbCalculateCurrentAngle, "cbCalculateCurrentAngle");
            this.cbCalculateCurrentAngle.Name = "cbCalculateCurrentAngle";
            this.cbCalculateCurrentAngle.UseVisualStyleBackColor = true;
            // 
            // cbCalculateVoltageAngle
            // 
            resources.ApplyResources(this.cbCalculateVoltageAngle, "cbCalculateVoltageAngle");
            this.cbCalculateVoltageAngle.Name = "cbCalculateVoltageAngle";
            this.cbCalculateVoltageAngle.UseVisualStyleBackColor = true;
            // 
            // lblOutputSettings
            // 
            resources.ApplyResources(this.lblOutputSettings, "lblOutputSettings");
            this.lblOutputSettings.Name = "lblOutputSettings";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.cbCalcCurrentAlpha, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbCalcCurrentBeta, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbCalculateVoltageAngle, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbCalculateCurrentAngle, 0, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // SpaceVectorSetup
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.lblOutputSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpaceVectorSetup";
            this.ShowIcon = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer generated code
    }
}
