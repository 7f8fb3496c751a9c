namespace Perception.UserKeys
{
    partial class DisplayCursorKeyPropertiesControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayCursorKeyPropertiesControl));
            this.cbxKeyType = new System.Windows.Forms.ComboBox();
            this.cbxNavigation = new System.Windows.Forms.ComboBox();
            this.btnNavigationProperties = new System.Windows.Forms.Button();
            this.tabPageFunction.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageFunction
            // 
            this.tabPageFunction.Controls.Add(this.cbxKeyType);
            this.tabPageFunction.Controls.Add(this.cbxNavigation);
            this.tabPageFunction.Controls.Add(this.btnNavigationProperties);
            this.tabPageFunction.Controls.SetChildIndex(this.lblFunction, 0);
            this.tabPageFunction.Controls.SetChildIndex(this.cbxKeyType, 0);
            // 
            // cbxKeyType
            // 
            this.cbxKeyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxKeyType.FormattingEnabled = true;
            resources.ApplyResources(this.cbxKeyType, "cbxKeyType");
            this.cbxKeyType.Name = "cbxKeyType";
            this.cbxKeyType.SelectedIndexChanged += new System.EventHandler(this.cbxKeyType_SelectedIndexChanged);
            // 
            // cbxNavigation
            // 
            this.cbxNavigation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNavigation.FormattingEnabled = true;
            resources.ApplyResources(this.cbxNavigation, "cbxNavigation");
            this.cbxNavigation.Name = "cbxNavigation";
            this.cbxNavigation.SelectedIndexChanged += new System.EventHandler(this.cbxNavigation_SelectedIndexChanged);
            // 
            // btnNavigationProperties
            // 
            resources.ApplyResources(this.btnNavigationProperties, "btnNavigationProperties");
            this.btnNavigationProperties.Name = "btnNavigationProperties";
            this.btnNavigationProperties.Click += new System.EventHandler(this.btnNavigationProperties_Click);
            // 
            // DisplayCursorKeyPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "DisplayCursorKeyPropertiesControl";
            this.tabPageFunction.ResumeLayout(false);
            this.tabPageFunction.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox cbxKeyType;
        private System.Windows.Forms.ComboBox cbxNavigation;
        private System.Windows.Forms.Button btnNavigationProperties;
    }
}
