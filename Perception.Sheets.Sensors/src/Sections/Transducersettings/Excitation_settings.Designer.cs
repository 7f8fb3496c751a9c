using Perception.Controls;

namespace Perception.Sheets.Sensors.Sections.Transducersettings
{
    partial class Excitation_settings
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected TransducerCharacteristicsUserControl m_Owner = null;
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cmbExcitationUnits;
        private System.Windows.Forms.ComboBox cmbExcitation;
        private System.Windows.Forms.Label lblExcitation;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Excitation_settings));
            this.cmbExcitationUnits = new System.Windows.Forms.ComboBox();
            this.cmbExcitation = new System.Windows.Forms.ComboBox();
            this.lblExcitation = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmbExcitationUnits
            // 
            this.cmbExcitationUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExcitationUnits.FormattingEnabled = true;
            resources.ApplyResources(this.cmbExcitationUnits, "cmbExcitationUnits");
            this.cmbExcitationUnits.Name = "cmbExcitationUnits";
            this.toolTip1.SetToolTip(this.cmbExcitationUnits, resources.GetString("cmbExcitationUnits.ToolTip"));
            this.cmbExcitationUnits.TextChanged += new System.EventHandler(this.cmbExcitationUnits_TextChanged);
            // 
            // cmbExcitation
            // 
            this.cmbExcitation.FormattingEnabled = true;
            this.cmbExcitation.Items.AddRange(new object[] {
            resources.GetString("cmbExcitation.Items"),
            resources.GetString("cmbExcitation.Items1"),
            resources.GetString("cmbExcitation.Items2"),
            resources.GetString("cmbExcitation.Items3"),
            resources.GetString("cmbExcitation.Items4")});
            resources.ApplyResources(this.cmbExcitation, "cmbExcitation");
            this.cmbExcitation.Name = "cmbExcitation";
            this.toolTip1.SetToolTip(this.cmbExcitation, resources.GetString("cmbExcitation.ToolTip"));
            this.cmbExcitation.SelectedIndexChanged += new System.EventHandler(this.cmbExcitation_SelectedIndexChanged);
            this.cmbExcitation.TextUpdate += new System.EventHandler(this.cmbExcitation_TextUpdate);
            this.cmbExcitation.TextChanged += new System.EventHandler(this.cmbExcitation_TextChanged);
            // 
            // lblExcitation
            // 
            resources.ApplyResources(this.lblExcitation, "lblExcitation");
            this.lblExcitation.Name = "lblExcitation";
            // 
            // Excitation_settings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbExcitationUnits);
            this.Controls.Add(this.cmbExcitation);
            this.Controls.Add(this.lblExcitation);
            this.Name = "Excitation_settings";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
