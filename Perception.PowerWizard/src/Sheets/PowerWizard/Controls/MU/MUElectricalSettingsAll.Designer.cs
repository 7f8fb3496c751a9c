namespace Perception.Sheets.PowerWizard.Controls.MU
{
    partial class MUElectricalSettingsAll
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.comboBox_PhaseNumber = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.transpLinedLabel_HWSettings = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.muElectricalHWSettings = new Perception.Sheets.PowerWizard.Controls.MU.MUElectricalHWSettings();
            ((System.ComponentModel.ISupportInitialize)(this.minAmbTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxAmbTemp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // transpLinedLabel_EnvSet
            // 
            this.transpLinedLabel_EnvSet.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.transpLinedLabel_EnvSet.Size = new System.Drawing.Size(547, 13);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(479, 598);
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
            this.btnOk.Location = new System.Drawing.Point(398, 598);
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
            // comboBox_PhaseNumber
            // 
            this.comboBox_PhaseNumber.BorderColor = System.Drawing.Color.Black;
            this.comboBox_PhaseNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PhaseNumber.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox_PhaseNumber.FormattingEnabled = true;
            this.comboBox_PhaseNumber.Location = new System.Drawing.Point(200, 101);
            this.comboBox_PhaseNumber.Name = "comboBox_PhaseNumber";
            this.comboBox_PhaseNumber.Size = new System.Drawing.Size(37, 21);
            this.comboBox_PhaseNumber.TabIndex = 8;
            // 
            // transpLinedLabel_HWSettings
            // 
            this.transpLinedLabel_HWSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.transpLinedLabel_HWSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.transpLinedLabel_HWSettings.Location = new System.Drawing.Point(9, 99);
            this.transpLinedLabel_HWSettings.Name = "transpLinedLabel_HWSettings";
            this.transpLinedLabel_HWSettings.Size = new System.Drawing.Size(544, 21);
            this.transpLinedLabel_HWSettings.TabIndex = 7;
            this.transpLinedLabel_HWSettings.Text = "Hardware settings for phase            ";
            this.transpLinedLabel_HWSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // muElectricalHWSettings
            // 
            this.muElectricalHWSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.muElectricalHWSettings.AutoSize = true;
            this.muElectricalHWSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.muElectricalHWSettings.CTCalibrationTime = 0D;
            this.muElectricalHWSettings.Location = new System.Drawing.Point(29, 126);
            this.muElectricalHWSettings.Name = "muElectricalHWSettings";
            this.muElectricalHWSettings.ShareCalibrationTime = new bool?(false);
            this.muElectricalHWSettings.Size = new System.Drawing.Size(400, 528);
            this.muElectricalHWSettings.TabIndex = 9;
            // 
            // MUElectricalSettingsAll
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(573, 641);
            this.Controls.Add(this.muElectricalHWSettings);
            this.Controls.Add(this.comboBox_PhaseNumber);
            this.Controls.Add(this.transpLinedLabel_HWSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.HelpButton = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(16, 39);
            this.Name = "MUElectricalSettingsAll";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.transpLinedLabel_EnvSet, 0);
            this.Controls.SetChildIndex(this.minAmbTemp, 0);
            this.Controls.SetChildIndex(this.maxAmbTemp, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.transpLinedLabel_HWSettings, 0);
            this.Controls.SetChildIndex(this.comboBox_PhaseNumber, 0);
            this.Controls.SetChildIndex(this.muElectricalHWSettings, 0);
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
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth comboBox_PhaseNumber;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_HWSettings;
        private MUElectricalHWSettings muElectricalHWSettings;
    }
}
