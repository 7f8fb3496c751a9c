namespace Perception.UserKeys
{
    partial class FormulaKeyPropertiesControl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormulaKeyPropertiesControl));
            this.cbxFormulas = new System.Windows.Forms.ComboBox();
            this.lblFormula = new System.Windows.Forms.Label();
            this.cbxKeyType = new System.Windows.Forms.ComboBox();
            this.cbxCustomKeyAction = new System.Windows.Forms.ComboBox();
            this.lblCustomKeyAction = new System.Windows.Forms.Label();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.lblCustomKeyActionDescription = new System.Windows.Forms.Label();
            this.tabPageFunction.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageFunction
            // 
            this.tabPageFunction.Controls.Add(this.lblCustomKeyActionDescription);
            this.tabPageFunction.Controls.Add(this.btnConfigure);
            this.tabPageFunction.Controls.Add(this.cbxCustomKeyAction);
            this.tabPageFunction.Controls.Add(this.lblCustomKeyAction);
            this.tabPageFunction.Controls.Add(this.cbxKeyType);
            this.tabPageFunction.Controls.Add(this.cbxFormulas);
            this.tabPageFunction.Controls.Add(this.lblFormula);
            this.tabPageFunction.Controls.SetChildIndex(this.lblFunction, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.lblFormula, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.cbxFormulas, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.cbxKeyType, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.lblCustomKeyAction, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.cbxCustomKeyAction, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.btnConfigure, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.lblCustomKeyActionDescription, 0);
            // 
            // cbxFormulas
            // 
            this.cbxFormulas.FormattingEnabled = true;
            resources.ApplyResources(this.cbxFormulas, "cbxFormulas");
            this.cbxFormulas.Name = "cbxFormulas";
            this.cbxFormulas.SelectedIndexChanged += new System.EventHandler(this.cbxFormulas_SelectedIndexChanged);
            this.cbxFormulas.TextUpdate += new System.EventHandler(this.cbxFormulas_TextUpdate);
            // 
            // lblFormula
            // 
            resources.ApplyResources(this.lblFormula, "lblFormula");
            this.lblFormula.Name = "lblFormula";
            // 
            // cbxKeyType
            // 
            this.cbxKeyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxKeyType.FormattingEnabled = true;
            resources.ApplyResources(this.cbxKeyType, "cbxKeyType");
            this.cbxKeyType.Name = "cbxKeyType";
            this.cbxKeyType.SelectedIndexChanged += new System.EventHandler(this.cbxKeyType_SelectedIndexChanged);
            // 
            // cbxCustomKeyAction
            // 
            this.cbxCustomKeyAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCustomKeyAction.FormattingEnabled = true;
            resources.ApplyResources(this.cbxCustomKeyAction, "cbxCustomKeyAction");
            this.cbxCustomKeyAction.Name = "cbxCustomKeyAction";
            this.cbxCustomKeyAction.SelectedIndexChanged += new System.EventHandler(this.cbxFormulaKeyAction_SelectedIndexChanged);
            // 
            // lblCustomKeyAction
            // 
            resources.ApplyResources(this.lblCustomKeyAction, "lblCustomKeyAction");
            this.lblCustomKeyAction.Name = "lblCustomKeyAction";
            // 
            // btnConfigure
            // 
            resources.ApplyResources(this.btnConfigure, "btnConfigure");
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // lblCustomKeyActionDescription
            // 
            resources.ApplyResources(this.lblCustomKeyActionDescription, "lblCustomKeyActionDescription");
            this.lblCustomKeyActionDescription.Name = "lblCustomKeyActionDescription";
            // 
            // FormulaKeyPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "FormulaKeyPropertiesControl";
            this.tabPageFunction.ResumeLayout(false);
            this.tabPageFunction.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox cbxFormulas;
        private System.Windows.Forms.Label lblFormula;
        private System.Windows.Forms.ComboBox cbxKeyType;
        private System.Windows.Forms.ComboBox cbxCustomKeyAction;
        private System.Windows.Forms.Label lblCustomKeyAction;
        private System.Windows.Forms.Button btnConfigure;
        private System.Windows.Forms.Label lblCustomKeyActionDescription;
    }
}
