using Perception.Controls.Extended_Controls;
using Perception.Common.Helpers;

namespace Perception.Sheets.PowerWizard.Controls.MU
{
    partial class MUHardwareSettingsBase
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MUHardwareSettingsBase));
            this.lblAmbTemp = new System.Windows.Forms.Label();
            this.minAmbTemp = new System.Windows.Forms.NumericUpDown();
            this.maxAmbTemp = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTempUnits = new System.Windows.Forms.Label();
            this.transpLinedLabel_EnvSet = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.checkShareTemperature = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.minAmbTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAmbTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblAmbTemp
            // 
            resources.ApplyResources(this.lblAmbTemp, "lblAmbTemp");
            this.lblAmbTemp.Name = "lblAmbTemp";
            // 
            // minAmbTemp
            // 
            this.minAmbTemp.DecimalPlaces = 2;
            resources.ApplyResources(this.minAmbTemp, "minAmbTemp");
            this.minAmbTemp.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.minAmbTemp.Name = "minAmbTemp";
            // 
            // maxAmbTemp
            // 
            this.maxAmbTemp.DecimalPlaces = 2;
            resources.ApplyResources(this.maxAmbTemp, "maxAmbTemp");
            this.maxAmbTemp.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.maxAmbTemp.Name = "maxAmbTemp";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblTempUnits
            // 
            resources.ApplyResources(this.lblTempUnits, "lblTempUnits");
            this.lblTempUnits.Name = "lblTempUnits";
            // 
            // transpLinedLabel_EnvSet
            // 
            resources.ApplyResources(this.transpLinedLabel_EnvSet, "transpLinedLabel_EnvSet");
            this.transpLinedLabel_EnvSet.Name = "transpLinedLabel_EnvSet";
            // 
            // checkShareTemperature
            // 
            resources.ApplyResources(this.checkShareTemperature, "checkShareTemperature");
            this.checkShareTemperature.Name = "checkShareTemperature";
            this.checkShareTemperature.UseVisualStyleBackColor = true;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // MUHardwareSettingsBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.checkShareTemperature);
            this.Controls.Add(this.lblTempUnits);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.maxAmbTemp);
            this.Controls.Add(this.minAmbTemp);
            this.Controls.Add(this.lblAmbTemp);
            this.Controls.Add(this.transpLinedLabel_EnvSet);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MUHardwareSettingsBase";
            ((System.ComponentModel.ISupportInitialize)(this.minAmbTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAmbTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lblAmbTemp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblTempUnits;
        protected System.Windows.Forms.NumericUpDown minAmbTemp;
        protected System.Windows.Forms.NumericUpDown maxAmbTemp;
        protected TransparentLinedLabel transpLinedLabel_EnvSet;
        private System.Windows.Forms.CheckBox checkShareTemperature;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ToolTip m_TempErrorToolTip = new System.Windows.Forms.ToolTip();
    }
}
