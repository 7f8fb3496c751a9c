namespace Perception.PowerWizard
{
    partial class PowerWizardMeter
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardMeter));
            this.digitalMeter = new Perception.Controls.DigitalMeter.DigitalMeter();
            this.SuspendLayout();
            // 
            // digitalMeter
            // 
            this.digitalMeter.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.digitalMeter, "digitalMeter");
            this.digitalMeter.Name = "digitalMeter";
            // 
            // PowerWizardMeter
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.digitalMeter);
            this.Name = "PowerWizardMeter";
            this.ResumeLayout(false);

        }

        #endregion

        private Perception.Controls.DigitalMeter.DigitalMeter digitalMeter;
    }
}
