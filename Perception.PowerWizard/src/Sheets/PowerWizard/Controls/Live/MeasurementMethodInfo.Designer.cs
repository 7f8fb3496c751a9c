namespace Perception.Sheets.PowerWizard.Controls.Live
{
    partial class MeasurementMethodInfo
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.tabControl = new System.Windows.Forms.TabControl();
            this.generalTab = new System.Windows.Forms.TabPage();
            this.lblOptionalAnalysisValue = new System.Windows.Forms.Label();
            this.pictureBoxOptionalAnalysisTickMark = new System.Windows.Forms.PictureBox();
            this.tllSeperator = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.label10 = new System.Windows.Forms.Label();
            this.lblMeasMethodValue = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabChannels = new System.Windows.Forms.TabPage();
            this.channelsTableLayout = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.label9 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.tabCycleDetector = new System.Windows.Forms.TabPage();
            this.tabHA = new System.Windows.Forms.TabPage();
            this.label6 = new System.Windows.Forms.Label();
            this.transpLinedLabel_HAChannels = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.lblAmbTemp = new System.Windows.Forms.Label();
            this.transpLinedLabel_Freq = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.lblHAFrequency = new System.Windows.Forms.Label();
            this.lblHAChannels = new System.Windows.Forms.Label();
            this.pictureBoxHATickMark = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tabMU = new System.Windows.Forms.TabPage();
            this.btnClose = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.generalTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOptionalAnalysisTickMark)).BeginInit();
            this.tabChannels.SuspendLayout();
            this.channelsTableLayout.SuspendLayout();
            this.tabHA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHATickMark)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.generalTab);
            this.tabControl.Controls.Add(this.tabChannels);
            this.tabControl.Controls.Add(this.tabCycleDetector);
            this.tabControl.Controls.Add(this.tabHA);
            this.tabControl.Controls.Add(this.tabMU);
            this.tabControl.Location = new System.Drawing.Point(11, 5);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(666, 403);
            this.tabControl.TabIndex = 0;
            // 
            // generalTab
            // 
            this.generalTab.Controls.Add(this.lblOptionalAnalysisValue);
            this.generalTab.Controls.Add(this.pictureBoxOptionalAnalysisTickMark);
            this.generalTab.Controls.Add(this.tllSeperator);
            this.generalTab.Controls.Add(this.label10);
            this.generalTab.Controls.Add(this.lblMeasMethodValue);
            this.generalTab.Controls.Add(this.label1);
            this.generalTab.Location = new System.Drawing.Point(4, 22);
            this.generalTab.Name = "generalTab";
            this.generalTab.Padding = new System.Windows.Forms.Padding(3);
            this.generalTab.Size = new System.Drawing.Size(658, 377);
            this.generalTab.TabIndex = 0;
            this.generalTab.Text = "General";
            this.generalTab.UseVisualStyleBackColor = true;
            // 
            // lblOptionalAnalysisValue
            // 
            this.lblOptionalAnalysisValue.AutoSize = true;
            this.lblOptionalAnalysisValue.Location = new System.Drawing.Point(85, 125);
            this.lblOptionalAnalysisValue.Name = "lblOptionalAnalysisValue";
            this.lblOptionalAnalysisValue.Size = new System.Drawing.Size(41, 13);
            this.lblOptionalAnalysisValue.TabIndex = 7;
            this.lblOptionalAnalysisValue.Text = "label22";
            this.lblOptionalAnalysisValue.Visible = false;
            // 
            // pictureBoxOptionalAnalysisTickMark
            // 
            this.pictureBoxOptionalAnalysisTickMark.Location = new System.Drawing.Point(59, 124);
            this.pictureBoxOptionalAnalysisTickMark.Name = "pictureBoxOptionalAnalysisTickMark";
            this.pictureBoxOptionalAnalysisTickMark.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxOptionalAnalysisTickMark.TabIndex = 6;
            this.pictureBoxOptionalAnalysisTickMark.TabStop = false;
            this.pictureBoxOptionalAnalysisTickMark.Visible = false;
            // 
            // tllSeperator
            // 
            this.tllSeperator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tllSeperator.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.tllSeperator.Location = new System.Drawing.Point(16, 62);
            this.tllSeperator.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.tllSeperator.Name = "tllSeperator";
            this.tllSeperator.Size = new System.Drawing.Size(622, 13);
            this.tllSeperator.TabIndex = 5;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label10.Location = new System.Drawing.Point(26, 90);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(121, 15);
            this.label10.TabIndex = 3;
            this.label10.Text = "Optional analysis:";
            // 
            // lblMeasMethodValue
            // 
            this.lblMeasMethodValue.AutoSize = true;
            this.lblMeasMethodValue.Location = new System.Drawing.Point(239, 33);
            this.lblMeasMethodValue.Name = "lblMeasMethodValue";
            this.lblMeasMethodValue.Size = new System.Drawing.Size(35, 13);
            this.lblMeasMethodValue.TabIndex = 2;
            this.lblMeasMethodValue.Text = "label2";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(26, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(159, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Measurement Method:";
            // 
            // tabChannels
            // 
            this.tabChannels.Controls.Add(this.channelsTableLayout);
            this.tabChannels.Location = new System.Drawing.Point(4, 22);
            this.tabChannels.Name = "tabChannels";
            this.tabChannels.Padding = new System.Windows.Forms.Padding(3);
            this.tabChannels.Size = new System.Drawing.Size(658, 377);
            this.tabChannels.TabIndex = 1;
            this.tabChannels.Text = "Channels";
            this.tabChannels.UseVisualStyleBackColor = true;
            // 
            // channelsTableLayout
            // 
            this.channelsTableLayout.AutoSize = true;
            this.channelsTableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.channelsTableLayout.ColumnCount = 13;
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.channelsTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.channelsTableLayout.Controls.Add(this.label9, 6, 0);
            this.channelsTableLayout.Controls.Add(this.label4, 2, 0);
            this.channelsTableLayout.Controls.Add(this.label8, 4, 0);
            this.channelsTableLayout.Controls.Add(this.label5, 12, 0);
            this.channelsTableLayout.Controls.Add(this.label2, 10, 0);
            this.channelsTableLayout.Controls.Add(this.label12, 8, 0);
            this.channelsTableLayout.Location = new System.Drawing.Point(13, 13);
            this.channelsTableLayout.Name = "channelsTableLayout";
            this.channelsTableLayout.RowCount = 1;
            this.channelsTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.channelsTableLayout.Size = new System.Drawing.Size(490, 35);
            this.channelsTableLayout.TabIndex = 14;
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(209, 11);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(71, 13);
            this.label9.TabIndex = 13;
            this.label9.Text = "Transducer";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(33, 11);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Name";
            // 
            // label8
            // 
            this.label8.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(108, 11);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "Mainframe";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(452, 11);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Filter";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(390, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Span";
            // 
            // label12
            // 
            this.label12.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label12.Location = new System.Drawing.Point(316, 4);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(48, 26);
            this.label12.TabIndex = 13;
            this.label12.Text = "Sample\r\nRate";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tabCycleDetector
            // 
            this.tabCycleDetector.Location = new System.Drawing.Point(4, 22);
            this.tabCycleDetector.Name = "tabCycleDetector";
            this.tabCycleDetector.Size = new System.Drawing.Size(658, 377);
            this.tabCycleDetector.TabIndex = 5;
            this.tabCycleDetector.Text = "Cycle Detector";
            this.tabCycleDetector.UseVisualStyleBackColor = true;
            // 
            // tabHA
            // 
            this.tabHA.Controls.Add(this.label6);
            this.tabHA.Controls.Add(this.transpLinedLabel_HAChannels);
            this.tabHA.Controls.Add(this.lblAmbTemp);
            this.tabHA.Controls.Add(this.transpLinedLabel_Freq);
            this.tabHA.Controls.Add(this.lblHAFrequency);
            this.tabHA.Controls.Add(this.lblHAChannels);
            this.tabHA.Controls.Add(this.pictureBoxHATickMark);
            this.tabHA.Controls.Add(this.label3);
            this.tabHA.Location = new System.Drawing.Point(4, 22);
            this.tabHA.Name = "tabHA";
            this.tabHA.Size = new System.Drawing.Size(658, 377);
            this.tabHA.TabIndex = 3;
            this.tabHA.Text = "Harmonic analysis";
            this.tabHA.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(43, 122);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(98, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Selected channels:";
            // 
            // transpLinedLabel_HAChannels
            // 
            this.transpLinedLabel_HAChannels.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transpLinedLabel_HAChannels.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.transpLinedLabel_HAChannels.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.transpLinedLabel_HAChannels.Location = new System.Drawing.Point(8, 84);
            this.transpLinedLabel_HAChannels.Name = "transpLinedLabel_HAChannels";
            this.transpLinedLabel_HAChannels.Size = new System.Drawing.Size(632, 21);
            this.transpLinedLabel_HAChannels.TabIndex = 13;
            this.transpLinedLabel_HAChannels.Text = "Channels";
            this.transpLinedLabel_HAChannels.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAmbTemp
            // 
            this.lblAmbTemp.AutoSize = true;
            this.lblAmbTemp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblAmbTemp.Location = new System.Drawing.Point(43, 50);
            this.lblAmbTemp.Name = "lblAmbTemp";
            this.lblAmbTemp.Size = new System.Drawing.Size(165, 13);
            this.lblAmbTemp.TabIndex = 12;
            this.lblAmbTemp.Text = "Nominal power system frequency:";
            // 
            // transpLinedLabel_Freq
            // 
            this.transpLinedLabel_Freq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.transpLinedLabel_Freq.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.transpLinedLabel_Freq.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.transpLinedLabel_Freq.Location = new System.Drawing.Point(8, 13);
            this.transpLinedLabel_Freq.Name = "transpLinedLabel_Freq";
            this.transpLinedLabel_Freq.Size = new System.Drawing.Size(632, 21);
            this.transpLinedLabel_Freq.TabIndex = 11;
            this.transpLinedLabel_Freq.Text = "Frequency";
            this.transpLinedLabel_Freq.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHAFrequency
            // 
            this.lblHAFrequency.AutoSize = true;
            this.lblHAFrequency.Location = new System.Drawing.Point(243, 49);
            this.lblHAFrequency.Name = "lblHAFrequency";
            this.lblHAFrequency.Size = new System.Drawing.Size(41, 13);
            this.lblHAFrequency.TabIndex = 10;
            this.lblHAFrequency.Text = "label22";
            this.lblHAFrequency.Visible = false;
            // 
            // lblHAChannels
            // 
            this.lblHAChannels.AutoSize = true;
            this.lblHAChannels.Location = new System.Drawing.Point(96, 152);
            this.lblHAChannels.Name = "lblHAChannels";
            this.lblHAChannels.Size = new System.Drawing.Size(41, 13);
            this.lblHAChannels.TabIndex = 9;
            this.lblHAChannels.Text = "label22";
            this.lblHAChannels.Visible = false;
            // 
            // pictureBoxHATickMark
            // 
            this.pictureBoxHATickMark.Location = new System.Drawing.Point(70, 151);
            this.pictureBoxHATickMark.Name = "pictureBoxHATickMark";
            this.pictureBoxHATickMark.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxHATickMark.TabIndex = 8;
            this.pictureBoxHATickMark.TabStop = false;
            this.pictureBoxHATickMark.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(25, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 13);
            this.label3.TabIndex = 2;
            // 
            // tabMU
            // 
            this.tabMU.Location = new System.Drawing.Point(4, 22);
            this.tabMU.Name = "tabMU";
            this.tabMU.Size = new System.Drawing.Size(658, 377);
            this.tabMU.TabIndex = 4;
            this.tabMU.Text = "Measurement uncertainty";
            this.tabMU.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnClose.Location = new System.Drawing.Point(598, 418);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // MeasurementMethodInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(693, 453);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeasurementMethodInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MeasurementMethodInfo";
            this.tabControl.ResumeLayout(false);
            this.generalTab.ResumeLayout(false);
            this.generalTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOptionalAnalysisTickMark)).EndInit();
            this.tabChannels.ResumeLayout(false);
            this.tabChannels.PerformLayout();
            this.channelsTableLayout.ResumeLayout(false);
            this.channelsTableLayout.PerformLayout();
            this.tabHA.ResumeLayout(false);
            this.tabHA.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHATickMark)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage generalTab;
        private System.Windows.Forms.TabPage tabChannels;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblMeasMethodValue;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tabHA;
        private System.Windows.Forms.TabPage tabMU;
        private Perception.Controls.DoubleBufferedTableLayoutPanel channelsTableLayout;
        private System.Windows.Forms.Label label3;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllSeperator;
        private System.Windows.Forms.Label lblOptionalAnalysisValue;
        private System.Windows.Forms.PictureBox pictureBoxOptionalAnalysisTickMark;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label lblHAChannels;
        private System.Windows.Forms.PictureBox pictureBoxHATickMark;
        private System.Windows.Forms.Label lblHAFrequency;
        protected Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_Freq;
        private System.Windows.Forms.Label lblAmbTemp;
        private System.Windows.Forms.Label label6;
        protected Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_HAChannels;
        private System.Windows.Forms.TabPage tabCycleDetector;
        private System.Windows.Forms.Button btnClose;
    }
}
