namespace Perception.PowerWizard
{
    partial class PowerWizardSpectralDisplayControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip toolTip;
        private PowerWizardSpectralDisplay powerWizardFFTDisplay;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PowerWizardSpectralDisplayControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.powerWizardFFTDisplay = new Perception.PowerWizard.PowerWizardSpectralDisplay();
            this.SuspendLayout();

            resources.ApplyResources(this.powerWizardFFTDisplay, "powerWizardFFTDisplay");
            this.powerWizardFFTDisplay.Name = "powerWizardFFTDisplay";

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.powerWizardFFTDisplay);
            this.Name = "PowerWizardSpectralDisplayControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
        #endregion
    }

}
