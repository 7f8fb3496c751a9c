using Perception.Controls;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    partial class RPM_settings
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner = null;
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblPulsesPerRound;
        private System.Windows.Forms.ComboBox cmbPulsesPerRound;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RPM_settings));
            this.lblPulsesPerRound = new System.Windows.Forms.Label();
            this.cmbPulsesPerRound = new System.Windows.Forms.ComboBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblPulsesPerRound
            // 
            resources.ApplyResources(this.lblPulsesPerRound, "lblPulsesPerRound");
            this.lblPulsesPerRound.Name = "lblPulsesPerRound";
            // 
            // cmbPulsesPerRound
            // 
            this.cmbPulsesPerRound.FormattingEnabled = true;
            this.cmbPulsesPerRound.Items.AddRange(new object[] {
            resources.GetString("cmbPulsesPerRound.Items"),
            resources.GetString("cmbPulsesPerRound.Items1"),
            resources.GetString("cmbPulsesPerRound.Items2")});
            resources.ApplyResources(this.cmbPulsesPerRound, "cmbPulsesPerRound");
            this.cmbPulsesPerRound.Name = "cmbPulsesPerRound";
            this.toolTip1.SetToolTip(this.cmbPulsesPerRound, resources.GetString("cmbPulsesPerRound.ToolTip"));
            this.cmbPulsesPerRound.TextChanged += new System.EventHandler(this.cmbPulsesPerRound_TextChanged);
            this.cmbPulsesPerRound.Enter += new System.EventHandler(this.cmbPulsesPerRound_Enter);
            this.cmbPulsesPerRound.Validating += new System.ComponentModel.CancelEventHandler(this.cmbPulsesPerRound_Validating);
            // 
            // RPM_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbPulsesPerRound);
            this.Controls.Add(this.lblPulsesPerRound);
            this.Name = "RPM_settings";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
