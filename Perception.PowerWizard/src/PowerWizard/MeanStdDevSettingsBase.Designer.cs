namespace Perception.PowerWizard
{
    partial class MeanStdDevSettingsBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transparentLinedLabel1;
        private System.Windows.Forms.ComboBox cmbFluctuationMethod;
        private System.Windows.Forms.Label lblFluctuation;
        private System.Windows.Forms.NumericUpDown nudFluctuationCycleEvents;
        private System.Windows.Forms.Label lblFluctuationDuration;
        private System.Windows.Forms.Label lblFluctuationCycleEvents;
        private System.Windows.Forms.ComboBox cmbFluctuationInterval;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Perception.Controls.Generic.Help.HelpButtonWPF helpButtonWPF1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeanStdDevSettingsBase));
            this.transparentLinedLabel1 = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cmbFluctuationMethod = new System.Windows.Forms.ComboBox();
            this.lblFluctuation = new System.Windows.Forms.Label();
            this.nudFluctuationCycleEvents = new System.Windows.Forms.NumericUpDown();
            this.lblFluctuationDuration = new System.Windows.Forms.Label();
            this.lblFluctuationCycleEvents = new System.Windows.Forms.Label();
            this.cmbFluctuationInterval = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.helpButtonWPF1 = new Perception.Controls.Generic.Help.HelpButtonWPF();
            ((System.ComponentModel.ISupportInitialize)(this.nudFluctuationCycleEvents)).BeginInit();
            this.SuspendLayout();
            // 
            // transparentLinedLabel1
            // 
            resources.ApplyResources(this.transparentLinedLabel1, "transparentLinedLabel1");
            this.transparentLinedLabel1.Name = "transparentLinedLabel1";
            // 
            // cmbFluctuationMethod
            // 
            resources.ApplyResources(this.cmbFluctuationMethod, "cmbFluctuationMethod");
            this.cmbFluctuationMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFluctuationMethod.FormattingEnabled = true;
            this.cmbFluctuationMethod.Name = "cmbFluctuationMethod";
            // 
            // lblFluctuation
            // 
            resources.ApplyResources(this.lblFluctuation, "lblFluctuation");
            this.lblFluctuation.Name = "lblFluctuation";
            // 
            // nudFluctuationCycleEvents
            // 
            resources.ApplyResources(this.nudFluctuationCycleEvents, "nudFluctuationCycleEvents");
            this.nudFluctuationCycleEvents.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.nudFluctuationCycleEvents.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudFluctuationCycleEvents.Name = "nudFluctuationCycleEvents";
            this.nudFluctuationCycleEvents.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblFluctuationDuration
            // 
            resources.ApplyResources(this.lblFluctuationDuration, "lblFluctuationDuration");
            this.lblFluctuationDuration.Name = "lblFluctuationDuration";
            // 
            // lblFluctuationCycleEvents
            // 
            resources.ApplyResources(this.lblFluctuationCycleEvents, "lblFluctuationCycleEvents");
            this.lblFluctuationCycleEvents.Name = "lblFluctuationCycleEvents";
            // 
            // cmbFluctuationInterval
            // 
            resources.ApplyResources(this.cmbFluctuationInterval, "cmbFluctuationInterval");
            this.cmbFluctuationInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFluctuationInterval.FormattingEnabled = true;
            this.cmbFluctuationInterval.Name = "cmbFluctuationInterval";
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.ForeColor = System.Drawing.SystemColors.Control;
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.helpButtonWPF1;
            // 
            // MeanStdDevSettingsBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.transparentLinedLabel1);
            this.Controls.Add(this.cmbFluctuationMethod);
            this.Controls.Add(this.lblFluctuation);
            this.Controls.Add(this.nudFluctuationCycleEvents);
            this.Controls.Add(this.lblFluctuationDuration);
            this.Controls.Add(this.lblFluctuationCycleEvents);
            this.Controls.Add(this.cmbFluctuationInterval);
            this.Name = "MeanStdDevSettingsBase";
            ((System.ComponentModel.ISupportInitialize)(this.nudFluctuationCycleEvents)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
