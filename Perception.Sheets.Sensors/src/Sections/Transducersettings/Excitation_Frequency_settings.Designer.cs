using Perception.Controls;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    partial class Excitation_Frequency_settings
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner = null;
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblExcitationFrequency;
        private System.Windows.Forms.ComboBox cmbExcitationFrequency;
        private System.Windows.Forms.TextBox txtExcitationFrequency;
        private System.Windows.Forms.Label lblFreqUnits;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Excitation_Frequency_settings));
            this.lblExcitationFrequency = new System.Windows.Forms.Label();
            this.cmbExcitationFrequency = new System.Windows.Forms.ComboBox();
            this.txtExcitationFrequency = new System.Windows.Forms.TextBox();
            this.lblFreqUnits = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblExcitationFrequency
            // 
            resources.ApplyResources(this.lblExcitationFrequency, "lblExcitationFrequency");
            this.lblExcitationFrequency.Name = "lblExcitationFrequency";
            // 
            // cmbExcitationFrequency
            // 
            this.cmbExcitationFrequency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExcitationFrequency.FormattingEnabled = true;
            resources.ApplyResources(this.cmbExcitationFrequency, "cmbExcitationFrequency");
            this.cmbExcitationFrequency.Name = "cmbExcitationFrequency";
            this.toolTip1.SetToolTip(this.cmbExcitationFrequency, resources.GetString("cmbExcitationFrequency.ToolTip"));
            this.cmbExcitationFrequency.TextChanged += new System.EventHandler(this.cmbExcitationFrequency_TextChanged);
            // 
            // txtExcitationFrequency
            // 
            resources.ApplyResources(this.txtExcitationFrequency, "txtExcitationFrequency");
            this.txtExcitationFrequency.Name = "txtExcitationFrequency";
            this.toolTip1.SetToolTip(this.txtExcitationFrequency, resources.GetString("txtExcitationFrequency.ToolTip"));
            this.txtExcitationFrequency.TextChanged += new System.EventHandler(this.txtExcitationFrequency_TextChanged);
            // 
            // lblFreqUnits
            // 
            resources.ApplyResources(this.lblFreqUnits, "lblFreqUnits");
            this.lblFreqUnits.Name = "lblFreqUnits";
            // 
            // Excitation_Frequency_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.txtExcitationFrequency);
            this.Controls.Add(this.lblFreqUnits);
            this.Controls.Add(this.lblExcitationFrequency);
            this.Controls.Add(this.cmbExcitationFrequency);
            this.Name = "Excitation_Frequency_settings";

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
