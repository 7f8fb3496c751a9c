namespace Perception.Sheets.PowerWizard.Controls.MU
{
    partial class MUMechanicalHWSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.comboBox_SideNumber = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.transpLinedLabel_HWSettings = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.muMechanicalSideSettings = new Perception.Sheets.PowerWizard.Controls.MU.MUMechanicalSideSettings();
            ((System.ComponentModel.ISupportInitialize)(this.minAmbTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAmbTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // minAmbTemp
            // 
            this.minAmbTemp.Margin = new System.Windows.Forms.Padding(2);
            // 
            // maxAmbTemp
            // 
            this.maxAmbTemp.Margin = new System.Windows.Forms.Padding(2);
            // 
            // transpLinedLabel_EnvSet
            // 
            this.transpLinedLabel_EnvSet.Location = new System.Drawing.Point(11, 11);
            this.transpLinedLabel_EnvSet.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.transpLinedLabel_EnvSet.Size = new System.Drawing.Size(916, 16);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(852, 544);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOk.Location = new System.Drawing.Point(771, 544);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // comboBox_SideNumber
            // 
            this.comboBox_SideNumber.BorderColor = System.Drawing.Color.Black;
            this.comboBox_SideNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SideNumber.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox_SideNumber.FormattingEnabled = true;
            this.comboBox_SideNumber.Location = new System.Drawing.Point(297, 105);
            this.comboBox_SideNumber.Name = "comboBox_SideNumber";
            this.comboBox_SideNumber.Size = new System.Drawing.Size(37, 21);
            this.comboBox_SideNumber.TabIndex = 8;
            // 
            // transpLinedLabel_HWSettings
            // 
            this.transpLinedLabel_HWSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transpLinedLabel_HWSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.transpLinedLabel_HWSettings.Location = new System.Drawing.Point(11, 103);
            this.transpLinedLabel_HWSettings.Name = "transpLinedLabel_HWSettings";
            this.transpLinedLabel_HWSettings.Size = new System.Drawing.Size(916, 21);
            this.transpLinedLabel_HWSettings.TabIndex = 7;
            this.transpLinedLabel_HWSettings.Text = "Measurement && Hardware Settings for side            ";
            this.transpLinedLabel_HWSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // muMechanicalSideSettings
            // 
            this.muMechanicalSideSettings.AutoSize = true;
            this.muMechanicalSideSettings.BackColor = System.Drawing.SystemColors.Window;
            this.muMechanicalSideSettings.BendingTorqueMaxLoad = 0D;
            this.muMechanicalSideSettings.LateralForceMaxLoad = 0D;
            this.muMechanicalSideSettings.Location = new System.Drawing.Point(32, 131);
            this.muMechanicalSideSettings.LongitudinalForceMaxLoad = 0D;
            this.muMechanicalSideSettings.MaxTorqueRange = 0D;
            this.muMechanicalSideSettings.MinTorqueRange = 0D;
            this.muMechanicalSideSettings.Name = "muMechanicalSideSettings";
            this.muMechanicalSideSettings.ShareParasiticLoad = false;
            this.muMechanicalSideSettings.ShareWorkRange = false;
            this.muMechanicalSideSettings.Size = new System.Drawing.Size(864, 435);
            this.muMechanicalSideSettings.TabIndex = 9;
            this.muMechanicalSideSettings.UseDefaultValue = true;
            // 
            // MUMechanicalHWSettings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(948, 585);
            this.Controls.Add(this.muMechanicalSideSettings);
            this.Controls.Add(this.comboBox_SideNumber);
            this.Controls.Add(this.transpLinedLabel_HWSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "MUMechanicalHWSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.transpLinedLabel_EnvSet, 0);
            this.Controls.SetChildIndex(this.minAmbTemp, 0);
            this.Controls.SetChildIndex(this.maxAmbTemp, 0);
            this.Controls.SetChildIndex(this.transpLinedLabel_HWSettings, 0);
            this.Controls.SetChildIndex(this.comboBox_SideNumber, 0);
            this.Controls.SetChildIndex(this.muMechanicalSideSettings, 0);
            ((System.ComponentModel.ISupportInitialize)(this.minAmbTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAmbTemp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth comboBox_SideNumber;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_HWSettings;
        private MUMechanicalSideSettings muMechanicalSideSettings;
    }
}
