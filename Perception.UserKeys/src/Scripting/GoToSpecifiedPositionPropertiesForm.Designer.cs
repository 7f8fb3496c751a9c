namespace Perception.UserKeys.Scripting
{
    partial class GoToSpecifiedPositionPropertiesForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoToSpecifiedPositionPropertiesForm));
            this.lblSource = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dssXPosition = new Perception.NavigatorTrees.DataSourceSelector();
            this.chkCenterDisplayOnCursor = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblSource
            // 
            resources.ApplyResources(this.lblSource, "lblSource");
            this.lblSource.Name = "lblSource";
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // dssXPosition
            // 
            resources.ApplyResources(this.dssXPosition, "dssXPosition");
            this.dssXPosition.BlockSearchResultListOnNumericalInput = true;
            this.dssXPosition.CUEBannerText = "Enter the data source (or fixed value) you want to use as X position";
            this.dssXPosition.Name = "dssXPosition";
            // 
            // chkCenterDisplayOnCursor
            // 
            resources.ApplyResources(this.chkCenterDisplayOnCursor, "chkCenterDisplayOnCursor");
            this.chkCenterDisplayOnCursor.Name = "chkCenterDisplayOnCursor";
            // 
            // GoToSpecifiedPositionPropertiesForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.chkCenterDisplayOnCursor);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.dssXPosition);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GoToSpecifiedPositionPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Perception.NavigatorTrees.DataSourceSelector dssXPosition;
        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkCenterDisplayOnCursor;
    }
}
