namespace Perception.UserKeys
{
    partial class CalcKeysPropertiesForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalcKeysPropertiesForm));
            this.calculatorKeyContainer1 = new CalculatorKeyContainer();
            this.calcKeyPropertiesControl1 = new CalcKeyPropertiesControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.calculatorKeyContainer1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.calcKeyPropertiesControl1);
            // 
            // calculatorKeyContainer1
            // 
            this.calculatorKeyContainer1.DesignerMode = false;
            resources.ApplyResources(this.calculatorKeyContainer1, "calculatorKeyContainer1");
            this.calculatorKeyContainer1.HelpBackColor = System.Drawing.SystemColors.Control;
            this.calculatorKeyContainer1.Name = "calculatorKeyContainer1";
            this.calculatorKeyContainer1.YOffset = 5;
            // 
            // calcKeyPropertiesControl1
            // 
            resources.ApplyResources(this.calcKeyPropertiesControl1, "calcKeyPropertiesControl1");
            this.calcKeyPropertiesControl1.Name = "calcKeyPropertiesControl1";
            // 
            // CalcKeysPropertiesForm
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "CalcKeysPropertiesForm";
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private CalculatorKeyContainer calculatorKeyContainer1;
        private CalcKeyPropertiesControl calcKeyPropertiesControl1;
    }
}
