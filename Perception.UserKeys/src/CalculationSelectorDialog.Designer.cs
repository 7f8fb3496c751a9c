namespace Perception.UserKeys
{
    partial class CalculationSelector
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalculationSelector));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.checkedListBoxCalculations = new System.Windows.Forms.CheckedListBox();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // checkedListBoxCalculations
            // 
            this.checkedListBoxCalculations.FormattingEnabled = true;
            this.checkedListBoxCalculations.Items.AddRange(new object[] {
            resources.GetString("checkedListBoxCalculations.Items"),
            resources.GetString("checkedListBoxCalculations.Items1"),
            resources.GetString("checkedListBoxCalculations.Items2"),
            resources.GetString("checkedListBoxCalculations.Items3"),
            resources.GetString("checkedListBoxCalculations.Items4"),
            resources.GetString("checkedListBoxCalculations.Items5"),
            resources.GetString("checkedListBoxCalculations.Items6"),
            resources.GetString("checkedListBoxCalculations.Items7"),
            resources.GetString("checkedListBoxCalculations.Items8"),
            resources.GetString("checkedListBoxCalculations.Items9"),
            resources.GetString("checkedListBoxCalculations.Items10"),
            resources.GetString("checkedListBoxCalculations.Items11"),
            resources.GetString("checkedListBoxCalculations.Items12"),
            resources.GetString("checkedListBoxCalculations.Items13"),
            resources.GetString("checkedListBoxCalculations.Items14"),
            resources.GetString("checkedListBoxCalculations.Items15"),
            resources.GetString("checkedListBoxCalculations.Items16")});
            resources.ApplyResources(this.checkedListBoxCalculations, "checkedListBoxCalculations");
            this.checkedListBoxCalculations.Name = "checkedListBoxCalculations";
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // CalculationSelector
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.checkedListBoxCalculations);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalculationSelector";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button button1;
        public System.Windows.Forms.CheckedListBox checkedListBoxCalculations;
    }
}
