namespace Perception.Sheets.Sensors.Sections
{
    partial class GeneralInfoUserControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralInfoUserControl));
            this.AnimatedMoreLessControl = new Perception.Controls.Extended_Controls.AnimatedMoreLessControl();
            this.hgbGeneralInfo = new Perception.Controls.HeaderGroupBox();
            this.pcbSensorImage = new System.Windows.Forms.PictureBox();
            this.cmsImage = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmLoadImage = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmClearImage = new System.Windows.Forms.ToolStripMenuItem();
            this.tbModel = new System.Windows.Forms.TextBox();
            this.lblChannelName = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tbChannelName = new System.Windows.Forms.TextBox();
            this.tbName = new System.Windows.Forms.TextBox();
            this.tbSerial = new System.Windows.Forms.TextBox();
            this.tbComment = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbUniqueSensor = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.lblBarcode = new System.Windows.Forms.Label();
            this.tbBarcode = new System.Windows.Forms.TextBox();
            this.pcbCalibrationDateExpired = new System.Windows.Forms.PictureBox();
            this.lblLocation = new System.Windows.Forms.Label();
            this.tbCalInitials = new System.Windows.Forms.TextBox();
            this.tbStorageLocation = new System.Windows.Forms.TextBox();
            this.cbCalPeriod = new System.Windows.Forms.ComboBox();
            this.dtpCalDate = new System.Windows.Forms.DateTimePicker();
            this.lblCalInitials = new System.Windows.Forms.Label();
            this.lblCalDate = new System.Windows.Forms.Label();
            this.lblCalPeriod = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.AnimatedMoreLessControl)).BeginInit();
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel1.SuspendLayout();
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.SuspendLayout();
            this.AnimatedMoreLessControl.SuspendLayout();
            this.hgbGeneralInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSensorImage)).BeginInit();
            this.cmsImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbCalibrationDateExpired)).BeginInit();
            this.SuspendLayout();
            // 
            // AnimatedMoreLessControl
            // 
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            resources.ApplyResources(this.AnimatedMoreLessControl, "AnimatedMoreLessControl");
            this.AnimatedMoreLessControl.Name = "AnimatedMoreLessControl";
            // 
            // AnimatedMoreLessControl.Panel1
            // 
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel1.Controls.Add(this.hgbGeneralInfo);
            resources.ApplyResources(((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel1, "AnimatedMoreLessControl.Panel1");
            // 
            // AnimatedMoreLessControl.Panel2
            // 
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.lblBarcode);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.tbBarcode);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.pcbCalibrationDateExpired);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.lblLocation);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.tbCalInitials);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.tbStorageLocation);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.cbCalPeriod);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.dtpCalDate);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.lblCalInitials);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.lblCalDate);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.Controls.Add(this.lblCalPeriod);
            resources.ApplyResources(((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2, "AnimatedMoreLessControl.Panel2");
            this.AnimatedMoreLessControl.Restrictions = Perception.RestrictionsType.RightsReadWrite;
            // 
            // hgbGeneralInfo
            // 
            this.hgbGeneralInfo.Controls.Add(this.pcbSensorImage);
            this.hgbGeneralInfo.Controls.Add(this.tbModel);
            this.hgbGeneralInfo.Controls.Add(this.lblChannelName);
            this.hgbGeneralInfo.Controls.Add(this.label9);
            this.hgbGeneralInfo.Controls.Add(this.tbChannelName);
            this.hgbGeneralInfo.Controls.Add(this.tbName);
            this.hgbGeneralInfo.Controls.Add(this.tbSerial);
            this.hgbGeneralInfo.Controls.Add(this.tbComment);
            this.hgbGeneralInfo.Controls.Add(this.label5);
            this.hgbGeneralInfo.Controls.Add(this.label6);
            this.hgbGeneralInfo.Controls.Add(this.cbUniqueSensor);
            this.hgbGeneralInfo.Controls.Add(this.label11);
            resources.ApplyResources(this.hgbGeneralInfo, "hgbGeneralInfo");
            this.hgbGeneralInfo.Name = "hgbGeneralInfo";
            this.hgbGeneralInfo.TabStop = false;
            // 
            // pcbSensorImage
            // 
            resources.ApplyResources(this.pcbSensorImage, "pcbSensorImage");
            this.pcbSensorImage.BackgroundImage = Perception.Sheets.Sensors.Properties.Resources.Photoframe_120x150;
            this.pcbSensorImage.ContextMenuStrip = this.cmsImage;
            this.pcbSensorImage.Name = "pcbSensorImage";
            this.pcbSensorImage.TabStop = false;
            this.toolTip1.SetToolTip(this.pcbSensorImage, resources.GetString("pcbSensorImage.ToolTip"));
            // 
            // cmsImage
            // 
            this.cmsImage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmLoadImage,
            this.tsmClearImage});
            this.cmsImage.Name = "cmsImage";
            resources.ApplyResources(this.cmsImage, "cmsImage");
            // 
            // tsmLoadImage
            // 
            this.tsmLoadImage.Name = "tsmLoadImage";
            resources.ApplyResources(this.tsmLoadImage, "tsmLoadImage");
            this.tsmLoadImage.Click += new System.EventHandler(this.tsmLoadImage_Click);
            // 
            // tsmClearImage
            // 
            this.tsmClearImage.Name = "tsmClearImage";
            resources.ApplyResources(this.tsmClearImage, "tsmClearImage");
            this.tsmClearImage.Click += new System.EventHandler(this.tsmClearImage_Click);
            // 
            // tbModel
            // 
            resources.ApplyResources(this.tbModel, "tbModel");
            this.tbModel.Name = "tbModel";
            this.toolTip1.SetToolTip(this.tbModel, resources.GetString("tbModel.ToolTip"));
            this.tbModel.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // lblChannelName
            // 
            resources.ApplyResources(this.lblChannelName, "lblChannelName");
            this.lblChannelName.Name = "lblChannelName";
            this.toolTip1.SetToolTip(this.lblChannelName, resources.GetString("lblChannelName.ToolTip"));
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // tbChannelName
            // 
            resources.ApplyResources(this.tbChannelName, "tbChannelName");
            this.tbChannelName.Name = "tbChannelName";
            this.toolTip1.SetToolTip(this.tbChannelName, resources.GetString("tbChannelName.ToolTip"));
            this.tbChannelName.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            this.toolTip1.SetToolTip(this.tbName, resources.GetString("tbName.ToolTip"));
            this.tbName.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // tbSerial
            // 
            resources.ApplyResources(this.tbSerial, "tbSerial");
            this.tbSerial.Name = "tbSerial";
            this.toolTip1.SetToolTip(this.tbSerial, resources.GetString("tbSerial.ToolTip"));
            this.tbSerial.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // tbComment
            // 
            resources.ApplyResources(this.tbComment, "tbComment");
            this.tbComment.Name = "tbComment";
            this.toolTip1.SetToolTip(this.tbComment, resources.GetString("tbComment.ToolTip"));
            this.tbComment.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cbUniqueSensor
            // 
            resources.ApplyResources(this.cbUniqueSensor, "cbUniqueSensor");
            this.cbUniqueSensor.Name = "cbUniqueSensor";
            this.toolTip1.SetToolTip(this.cbUniqueSensor, resources.GetString("cbUniqueSensor.ToolTip"));
            this.cbUniqueSensor.CheckedChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // lblBarcode
            // 
            resources.ApplyResources(this.lblBarcode, "lblBarcode");
            this.lblBarcode.Name = "lblBarcode";
            // 
            // tbBarcode
            // 
            resources.ApplyResources(this.tbBarcode, "tbBarcode");
            this.tbBarcode.Name = "tbBarcode";
            this.toolTip1.SetToolTip(this.tbBarcode, resources.GetString("tbBarcode.ToolTip"));
            this.tbBarcode.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // pcbCalibrationDateExpired
            // 
            resources.ApplyResources(this.pcbCalibrationDateExpired, "pcbCalibrationDateExpired");
            this.pcbCalibrationDateExpired.Name = "pcbCalibrationDateExpired";
            this.pcbCalibrationDateExpired.TabStop = false;
            this.toolTip1.SetToolTip(this.pcbCalibrationDateExpired, resources.GetString("pcbCalibrationDateExpired.ToolTip"));
            // 
            // lblLocation
            // 
            resources.ApplyResources(this.lblLocation, "lblLocation");
            this.lblLocation.Name = "lblLocation";
            // 
            // tbCalInitials
            // 
            resources.ApplyResources(this.tbCalInitials, "tbCalInitials");
            this.tbCalInitials.Name = "tbCalInitials";
            this.toolTip1.SetToolTip(this.tbCalInitials, resources.GetString("tbCalInitials.ToolTip"));
            this.tbCalInitials.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // tbStorageLocation
            // 
            resources.ApplyResources(this.tbStorageLocation, "tbStorageLocation");
            this.tbStorageLocation.Name = "tbStorageLocation";
            this.toolTip1.SetToolTip(this.tbStorageLocation, resources.GetString("tbStorageLocation.ToolTip"));
            this.tbStorageLocation.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            // 
            // cbCalPeriod
            // 
            resources.ApplyResources(this.cbCalPeriod, "cbCalPeriod");
            this.cbCalPeriod.FormattingEnabled = true;
            this.cbCalPeriod.Name = "cbCalPeriod";
            this.toolTip1.SetToolTip(this.cbCalPeriod, resources.GetString("cbCalPeriod.ToolTip"));
            this.cbCalPeriod.SelectedIndexChanged += new System.EventHandler(this.cbCalPeriod_SelectedIndexChanged);
            this.cbCalPeriod.SelectionChangeCommitted += new System.EventHandler(this.cbCalPeriod_SelectionChangeCommitted);
            this.cbCalPeriod.TextChanged += new System.EventHandler(this.SensorInformationTextChanged);
            this.cbCalPeriod.Validated += new System.EventHandler(this.cbCalPeriod_Validated);
            // 
            // dtpCalDate
            // 
            resources.ApplyResources(this.dtpCalDate, "dtpCalDate");
            this.dtpCalDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpCalDate.Name = "dtpCalDate";
            this.toolTip1.SetToolTip(this.dtpCalDate, resources.GetString("dtpCalDate.ToolTip"));
            this.dtpCalDate.CloseUp += new System.EventHandler(this.dtpCalDate_CloseUp);
            this.dtpCalDate.ValueChanged += new System.EventHandler(this.dtpCalDate_ValueChanged);
            // 
            // lblCalInitials
            // 
            resources.ApplyResources(this.lblCalInitials, "lblCalInitials");
            this.lblCalInitials.Name = "lblCalInitials";
            // 
            // lblCalDate
            // 
            resources.ApplyResources(this.lblCalDate, "lblCalDate");
            this.lblCalDate.Name = "lblCalDate";
            // 
            // lblCalPeriod
            // 
            resources.ApplyResources(this.lblCalPeriod, "lblCalPeriod");
            this.lblCalPeriod.Name = "lblCalPeriod";
            // 
            // GeneralInfoUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.AnimatedMoreLessControl);
            this.Name = "GeneralInfoUserControl";
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel1.ResumeLayout(false);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.ResumeLayout(false);
            ((System.Windows.Forms.SplitContainer)this.AnimatedMoreLessControl).Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AnimatedMoreLessControl)).EndInit();
            this.AnimatedMoreLessControl.ResumeLayout(false);
            this.hgbGeneralInfo.ResumeLayout(false);
            this.hgbGeneralInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcbSensorImage)).EndInit();
            this.cmsImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcbCalibrationDateExpired)).EndInit();
            this.ResumeLayout(false);
        }

        private Perception.Controls.HeaderGroupBox hgbGeneralInfo;
        private System.Windows.Forms.CheckBox cbUniqueSensor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.TextBox tbModel;
        private System.Windows.Forms.TextBox tbComment;
        private System.Windows.Forms.PictureBox pcbSensorImage;
        private System.Windows.Forms.ContextMenuStrip cmsImage;
        private System.Windows.Forms.ToolStripMenuItem tsmLoadImage;
        private System.Windows.Forms.ToolStripMenuItem tsmClearImage;
        private System.Windows.Forms.ComboBox cbCalPeriod;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.DateTimePicker dtpCalDate;
        private System.Windows.Forms.TextBox tbSerial;
        private System.Windows.Forms.TextBox tbCalInitials;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.TextBox tbStorageLocation;
        private System.Windows.Forms.Label lblCalDate;
        private System.Windows.Forms.Label lblCalPeriod;
        private System.Windows.Forms.Label lblCalInitials;
        private Perception.Controls.Extended_Controls.AnimatedMoreLessControl AnimatedMoreLessControl;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PictureBox pcbCalibrationDateExpired;
        private System.Windows.Forms.Label lblChannelName;
        private System.Windows.Forms.TextBox tbChannelName;
        private System.Windows.Forms.Label lblBarcode;
        private System.Windows.Forms.TextBox tbBarcode;
    }
}
