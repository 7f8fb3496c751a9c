namespace Perception.SensorImporter
{
    partial class SensorImportForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorImportForm));
            this.label1 = new System.Windows.Forms.Label();
            this.btnOpen = new System.Windows.Forms.Button();
            this.cbxDataSetSelector = new System.Windows.Forms.ComboBox();
            this.lblDataSetSelector = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnDefaults = new System.Windows.Forms.Button();
            this.btnEditConversionTables = new System.Windows.Forms.Button();
            this.btnImportSensors = new System.Windows.Forms.Button();
            this.btnLoadConfiguration = new System.Windows.Forms.Button();
            this.btnSaveConfiguration = new System.Windows.Forms.Button();
            this.btnRefreshSensorData = new System.Windows.Forms.Button();
            this.btnClearAll = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.sourceGrid1 = new SourceGrid();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnOpen
            // 
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // cbxDataSetSelector
            // 
            resources.ApplyResources(this.cbxDataSetSelector, "cbxDataSetSelector");
            this.cbxDataSetSelector.FormattingEnabled = true;
            this.cbxDataSetSelector.Name = "cbxDataSetSelector";
            this.cbxDataSetSelector.SelectedIndexChanged += new System.EventHandler(this.cbxDataSetSelector_SelectedIndexChanged);
            // 
            // lblDataSetSelector
            // 
            resources.ApplyResources(this.lblDataSetSelector, "lblDataSetSelector");
            this.lblDataSetSelector.Name = "lblDataSetSelector";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnDefaults
            // 
            resources.ApplyResources(this.btnDefaults, "btnDefaults");
            this.btnDefaults.Name = "btnDefaults";
            this.btnDefaults.Click += new System.EventHandler(this.btnDefaults_Click);
            // 
            // btnEditConversionTables
            // 
            resources.ApplyResources(this.btnEditConversionTables, "btnEditConversionTables");
            this.btnEditConversionTables.Name = "btnEditConversionTables";
            this.btnEditConversionTables.Click += new System.EventHandler(this.btnEditConversionTables_Click);
            // 
            // btnImportSensors
            // 
            resources.ApplyResources(this.btnImportSensors, "btnImportSensors");
            this.btnImportSensors.Name = "btnImportSensors";
            this.btnImportSensors.Click += new System.EventHandler(this.btnImportSensors_Click);
            // 
            // btnLoadConfiguration
            // 
            resources.ApplyResources(this.btnLoadConfiguration, "btnLoadConfiguration");
            this.btnLoadConfiguration.Name = "btnLoadConfiguration";
            this.btnLoadConfiguration.Click += new System.EventHandler(this.btnLoadConfiguration_Click);
            // 
            // btnSaveConfiguration
            // 
            resources.ApplyResources(this.btnSaveConfiguration, "btnSaveConfiguration");
            this.btnSaveConfiguration.Name = "btnSaveConfiguration";
            this.btnSaveConfiguration.Click += new System.EventHandler(this.btnSaveConfiguration_Click);
            // 
            // btnRefreshSensorData
            // 
            resources.ApplyResources(this.btnRefreshSensorData, "btnRefreshSensorData");
            this.btnRefreshSensorData.Name = "btnRefreshSensorData";
            this.btnRefreshSensorData.Click += new System.EventHandler(this.btnRefreshSensorData_Click);
            // 
            // btnClearAll
            // 
            resources.ApplyResources(this.btnClearAll, "btnClearAll");
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Click += new System.EventHandler(this.btnClearAll_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // sourceGrid1
            // 
            resources.ApplyResources(this.sourceGrid1, "sourceGrid1");
            this.sourceGrid1.Name = "sourceGrid1";
            this.sourceGrid1.SourceFilename = null;
            this.sourceGrid1.OnUpdateImportButtonStatus += new System.EventHandler(this.sourceGrid1_OnUpdateImportButtonStatus);
            // 
            // SensorImportForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.sourceGrid1);
            this.Controls.Add(this.btnClearAll);
            this.Controls.Add(this.btnRefreshSensorData);
            this.Controls.Add(this.btnSaveConfiguration);
            this.Controls.Add(this.btnLoadConfiguration);
            this.Controls.Add(this.btnImportSensors);
            this.Controls.Add(this.btnEditConversionTables);
            this.Controls.Add(this.btnDefaults);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.cbxDataSetSelector);
            this.Controls.Add(this.lblDataSetSelector);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.label1);
            this.Name = "SensorImportForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.ComboBox cbxDataSetSelector;
        private System.Windows.Forms.Label lblDataSetSelector;
        private System.Windows.Forms.Button btnDefaults;
        private System.Windows.Forms.Button btnEditConversionTables;
        private System.Windows.Forms.Button btnImportSensors;
        private System.Windows.Forms.Button btnLoadConfiguration;
        private System.Windows.Forms.Button btnSaveConfiguration;
        private System.Windows.Forms.Button btnRefreshSensorData;
        private System.Windows.Forms.Button btnClearAll;
        private SourceGrid sourceGrid1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        public System.Windows.Forms.Button btnClose;
    }
}
