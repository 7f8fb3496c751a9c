using System.ComponentModel;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    partial class CurrentProbeVoutLinearization
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Alle verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CurrentProbeSettings = null;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrentProbeVoutLinearization));
            this.SuspendLayout();
            // 
            // txtMultiplier
            // 
            resources.ApplyResources(this.txtMultiplier, "txtMultiplier");
            // 
            // CurrentProbeVoutLinearization
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "CurrentProbeLinearization";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
