namespace Perception.Sheets.PowerWizard.Controls.Live
{
	partial class MUInfoElectrical
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.transpLinedLabel_EnvSet = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.lblAmbTemp = new System.Windows.Forms.Label();
			this.transpLinedLabel_HWSettings = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.currentTableLayout = new Perception.Controls.DoubleBufferedTableLayoutPanel();
			this.lblCompChannel = new System.Windows.Forms.Label();
			this.lblRecorder = new System.Windows.Forms.Label();
			this.lblTransducer = new System.Windows.Forms.Label();
			this.lblTransCalTime = new System.Windows.Forms.Label();
			this.lblAmbTempRange = new System.Windows.Forms.Label();
			this.cycleDetectorPanel = new Perception.Controls.DoubleBufferedPanel();
			this.transpLinedLabel_CycleDetect = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.lblChannel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.currentTableLayout.SuspendLayout();
			this.cycleDetectorPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// transpLinedLabel_EnvSet
			// 
			this.transpLinedLabel_EnvSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.transpLinedLabel_EnvSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.transpLinedLabel_EnvSet.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.transpLinedLabel_EnvSet.Location = new System.Drawing.Point(3, 4);
			this.transpLinedLabel_EnvSet.Name = "transpLinedLabel_EnvSet";
			this.transpLinedLabel_EnvSet.Size = new System.Drawing.Size(597, 21);
			this.transpLinedLabel_EnvSet.TabIndex = 1;
			this.transpLinedLabel_EnvSet.Text = "Environment";
			this.transpLinedLabel_EnvSet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// errorProvider
			// 
			this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			// 
			// lblAmbTemp
			// 
			this.lblAmbTemp.AutoSize = true;
			this.lblAmbTemp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAmbTemp.Location = new System.Drawing.Point(30, 41);
			this.lblAmbTemp.Name = "lblAmbTemp";
			this.lblAmbTemp.Size = new System.Drawing.Size(107, 13);
			this.lblAmbTemp.TabIndex = 2;
			this.lblAmbTemp.Text = "Ambient temperature:";
			// 
			// transpLinedLabel_HWSettings
			// 
			this.transpLinedLabel_HWSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.transpLinedLabel_HWSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.transpLinedLabel_HWSettings.Location = new System.Drawing.Point(3, 83);
			this.transpLinedLabel_HWSettings.Name = "transpLinedLabel_HWSettings";
			this.transpLinedLabel_HWSettings.Size = new System.Drawing.Size(597, 21);
			this.transpLinedLabel_HWSettings.TabIndex = 32;
			this.transpLinedLabel_HWSettings.Text = "Hardware";
			this.transpLinedLabel_HWSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// currentTableLayout
			// 
			this.currentTableLayout.AutoSize = true;
			this.currentTableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.currentTableLayout.ColumnCount = 11;
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.currentTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.currentTableLayout.Controls.Add(this.lblCompChannel, 10, 0);
			this.currentTableLayout.Controls.Add(this.lblRecorder, 2, 0);
			this.currentTableLayout.Controls.Add(this.lblTransducer, 6, 0);
			this.currentTableLayout.Controls.Add(this.lblTransCalTime, 8, 0);
			this.currentTableLayout.Controls.Add(this.lblChannel, 4, 0);
			this.currentTableLayout.Location = new System.Drawing.Point(33, 113);
			this.currentTableLayout.Name = "currentTableLayout";
			this.currentTableLayout.RowCount = 1;
			this.currentTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
			this.currentTableLayout.Size = new System.Drawing.Size(523, 44);
			this.currentTableLayout.TabIndex = 94;
			// 
			// lblCompChannel
			// 
			this.lblCompChannel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblCompChannel.AutoSize = true;
			this.lblCompChannel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCompChannel.Location = new System.Drawing.Point(324, 9);
			this.lblCompChannel.Name = "lblCompChannel";
			this.lblCompChannel.Size = new System.Drawing.Size(69, 26);
			this.lblCompChannel.TabIndex = 13;
			this.lblCompChannel.Text = "Companion\r\nchannel";
			this.lblCompChannel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblRecorder
			// 
			this.lblRecorder.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblRecorder.AutoSize = true;
			this.lblRecorder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblRecorder.Location = new System.Drawing.Point(33, 15);
			this.lblRecorder.Name = "lblRecorder";
			this.lblRecorder.Size = new System.Drawing.Size(59, 13);
			this.lblRecorder.TabIndex = 12;
			this.lblRecorder.Text = "Recorder";
			// 
			// lblTransducer
			// 
			this.lblTransducer.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblTransducer.AutoSize = true;
			this.lblTransducer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTransducer.Location = new System.Drawing.Point(128, 15);
			this.lblTransducer.Name = "lblTransducer";
			this.lblTransducer.Size = new System.Drawing.Size(71, 13);
			this.lblTransducer.TabIndex = 12;
			this.lblTransducer.Text = "Transducer";
			// 
			// lblTransCalTime
			// 
			this.lblTransCalTime.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblTransCalTime.AutoSize = true;
			this.lblTransCalTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTransCalTime.Location = new System.Drawing.Point(429, 9);
			this.lblTransCalTime.Name = "lblTransCalTime";
			this.lblTransCalTime.Size = new System.Drawing.Size(91, 26);
			this.lblTransCalTime.TabIndex = 13;
			this.lblTransCalTime.Text = "Transducer\r\ncalibration age\r\n";
			this.lblTransCalTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblAmbTempRange
			// 
			this.lblAmbTempRange.AutoSize = true;
			this.lblAmbTempRange.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblAmbTempRange.Location = new System.Drawing.Point(161, 41);
			this.lblAmbTempRange.Name = "lblAmbTempRange";
			this.lblAmbTempRange.Size = new System.Drawing.Size(23, 13);
			this.lblAmbTempRange.TabIndex = 95;
			this.lblAmbTempRange.Text = "min";
			// 
			// cycleDetectorPanel
			// 
			this.cycleDetectorPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cycleDetectorPanel.AutoSize = true;
			this.cycleDetectorPanel.BackColor = System.Drawing.SystemColors.Window;
			this.cycleDetectorPanel.Controls.Add(this.transpLinedLabel_CycleDetect);
			this.cycleDetectorPanel.Location = new System.Drawing.Point(0, 196);
			this.cycleDetectorPanel.Name = "cycleDetectorPanel";
			this.cycleDetectorPanel.Size = new System.Drawing.Size(613, 100);
			this.cycleDetectorPanel.TabIndex = 105;
			// 
			// transpLinedLabel_CycleDetect
			// 
			this.transpLinedLabel_CycleDetect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.transpLinedLabel_CycleDetect.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.transpLinedLabel_CycleDetect.Location = new System.Drawing.Point(3, 0);
			this.transpLinedLabel_CycleDetect.Name = "transpLinedLabel_CycleDetect";
			this.transpLinedLabel_CycleDetect.Size = new System.Drawing.Size(605, 26);
			this.transpLinedLabel_CycleDetect.TabIndex = 103;
			this.transpLinedLabel_CycleDetect.Text = "Cycle detector";
			this.transpLinedLabel_CycleDetect.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblChannel
			// 
			this.lblChannel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lblChannel.AutoSize = true;
			this.lblChannel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblChannel.Location = new System.Drawing.Point(235, 15);
			this.lblChannel.Name = "lblChannel";
			this.lblChannel.Size = new System.Drawing.Size(53, 13);
			this.lblChannel.TabIndex = 14;
			this.lblChannel.Text = "Channel";
			this.lblChannel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// MUInfoElectrical
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.cycleDetectorPanel);
			this.Controls.Add(this.lblAmbTempRange);
			this.Controls.Add(this.currentTableLayout);
			this.Controls.Add(this.transpLinedLabel_HWSettings);
			this.Controls.Add(this.lblAmbTemp);
			this.Controls.Add(this.transpLinedLabel_EnvSet);
			this.Name = "MUInfoElectrical";
			this.Size = new System.Drawing.Size(618, 352);
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.currentTableLayout.ResumeLayout(false);
			this.currentTableLayout.PerformLayout();
			this.cycleDetectorPanel.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_EnvSet;
		private System.Windows.Forms.Label lblAmbTemp;
		private Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_HWSettings;
		private Perception.Controls.DoubleBufferedTableLayoutPanel currentTableLayout;
		private System.Windows.Forms.Label lblCompChannel;
		private System.Windows.Forms.Label lblRecorder;
		private System.Windows.Forms.Label lblTransducer;
		private System.Windows.Forms.Label lblTransCalTime;
		private System.Windows.Forms.Label lblAmbTempRange;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private Perception.Controls.DoubleBufferedPanel cycleDetectorPanel;
		private Perception.Controls.Extended_Controls.TransparentLinedLabel transpLinedLabel_CycleDetect;
		private System.Windows.Forms.Label lblChannel;
	}
}
