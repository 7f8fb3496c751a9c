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
            this.tabPageFunction.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabPageFunction
            // 
            this.tabPageFunction.Controls.Add(this.cbxKeyType);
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
    }
}
