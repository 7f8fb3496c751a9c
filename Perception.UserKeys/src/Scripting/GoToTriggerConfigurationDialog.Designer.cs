namespace Perception.UserKeys.Scripting
{
    partial class GoToTriggerConfigurationDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoToTriggerConfigurationDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblTrigger = new System.Windows.Forms.Label();
            this.radioUseDialog = new System.Windows.Forms.RadioButton();
            this.radioUseFixedTrigger = new System.Windows.Forms.RadioButton();
            this.chkCenterDisplayOnCursor = new System.Windows.Forms.CheckBox();
            this.dssTrigger = new Perception.NavigatorTrees.DataSourceSelector();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // lblTrigger
            // 
            resources.ApplyResources(this.lblTrigger, "lblTrigger");
            this.lblTrigger.Name = "lblTrigger";
            // 
            // radioUseDialog
            // 
            resources.ApplyResources(this.radioUseDialog, "radioUseDialog");
            this.radioUseDialog.Checked = true;
            this.radioUseDialog.Name = "radioUseDialog";
            this.radioUseDialog.TabStop = true;
            this.radioUseDialog.CheckedChanged += new System.EventHandler(this.radioUseDialog_CheckedChanged);
            // 
            // radioUseFixedTrigger
            // 
            resources.ApplyResources(this.radioUseFixedTrigger, "radioUseFixedTrigger");
            this.radioUseFixedTrigger.Name = "radioUseFixedTrigger";
            this.radioUseFixedTrigger.CheckedChanged += new System.EventHandler(this.radioUseDialog_CheckedChanged);
            // 
            // chkCenterDisplayOnCursor
            // 
            resources.ApplyResources(this.chkCenterDisplayOnCursor, "chkCenterDisplayOnCursor");
            this.chkCenterDisplayOnCursor.Name = "chkCenterDisplayOnCursor";
            // 
            // dssTrigger
            // 
            resources.ApplyResources(this.dssTrigger, "dssTrigger");
            this.dssTrigger.BlockSearchResultListOnNumericalInput = true;
            this.dssTrigger.CUEBannerText = "Enter the data source (or fixed value) you want to use as X position";
            this.dssTrigger.Name = "dssTrigger";
            // 
            // GoToTriggerConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkCenterDisplayOnCursor);
            this.Controls.Add(this.dssTrigger);
            this.Controls.Add(this.radioUseFixedTrigger);
            this.Controls.Add(this.radioUseDialog);
            this.Controls.Add(this.lblTrigger);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GoToTriggerConfigurationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblTrigger;
        internal System.Windows.Forms.RadioButton radioUseDialog;
        internal System.Windows.Forms.RadioButton radioUseFixedTrigger;
        private System.Windows.Forms.CheckBox chkCenterDisplayOnCursor;
        private Perception.NavigatorTrees.DataSourceSelector dssTrigger;
    }
}
