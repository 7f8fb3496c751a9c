namespace Perception.UserKeys
{
    partial class CalcKeyPropertiesControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalcKeyPropertiesControl));
            this.txtFunctions = new System.Windows.Forms.TextBox();
            this.btnEditFunctions = new System.Windows.Forms.Button();
            this.tabPageFunction.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageFunction
            // 
            this.tabPageFunction.Controls.Add(this.txtFunctions);
            this.tabPageFunction.Controls.Add(this.btnEditFunctions);
            this.tabPageFunction.Controls.SetChildIndex(this.lblFunction, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.btnEditFunctions, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.txtFunctions, 0);
            // 
            // txtFunctions
            // 
            resources.ApplyResources(this.txtFunctions, "txtFunctions");
            this.txtFunctions.Name = "txtFunctions";
            this.txtFunctions.ReadOnly = true;
            // 
            // btnEditFunctions
            // 
            resources.ApplyResources(this.btnEditFunctions, "btnEditFunctions");
            this.btnEditFunctions.Name = "btnEditFunctions";
            this.btnEditFunctions.UseVisualStyleBackColor = true;
            this.btnEditFunctions.Click += new System.EventHandler(this.btnEditFunctions_Click);
            // 
            // CalcKeyPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "CalcKeyPropertiesControl";
            this.tabPageFunction.ResumeLayout(false);
            this.tabPageFunction.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtFunctions;
        private System.Windows.Forms.Button btnEditFunctions;
    }
}
