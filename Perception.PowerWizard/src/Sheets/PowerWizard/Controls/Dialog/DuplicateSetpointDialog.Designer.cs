namespace Perception.Sheets.PowerWizard.Controls.Dialog
{
    partial class DuplicateSetpointDialog
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel layout;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.TextBox txtPath;
        private System.Windows.Forms.Button btnBrowse;
        private Common.ContentDoNotShowAgain contentDoNotShowAgain;
        private System.Windows.Forms.FlowLayoutPanel pathPanel;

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
            this.layout = new System.Windows.Forms.TableLayoutPanel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.pathPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.contentDoNotShowAgain = new Perception.Common.ContentDoNotShowAgain();
            this.layout.SuspendLayout();
            this.pathPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // layout
            // 
            this.layout.ColumnCount = 1;
            this.layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layout.Controls.Add(this.lblInfo, 0, 0);
            this.layout.Controls.Add(this.pathPanel, 0, 1);
            this.layout.Controls.Add(this.contentDoNotShowAgain, 0, 2);
            this.layout.Location = new System.Drawing.Point(0, 0);
            this.layout.Name = "layout";
            this.layout.RowCount = 3;
            this.layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.layout.Size = new System.Drawing.Size(590, 85);
            this.layout.TabIndex = 0;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(50, 0);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(50, 0, 0, 12);
            this.lblInfo.MaximumSize = new System.Drawing.Size(500, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(0, 13);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pathPanel
            // 
            this.pathPanel.Controls.Add(this.txtPath);
            this.pathPanel.Controls.Add(this.btnBrowse);
            this.pathPanel.Location = new System.Drawing.Point(3, 28);
            this.pathPanel.Name = "pathPanel";
            this.pathPanel.Size = new System.Drawing.Size(584, 31);
            this.pathPanel.TabIndex = 1;
            this.pathPanel.WrapContents = false;
            this.pathPanel.AutoSize = true;
            // 
            // txtPath
            // 
            this.txtPath.Location = new System.Drawing.Point(50, 5);
            this.txtPath.Margin = new System.Windows.Forms.Padding(50, 3, 3, 3);
            this.txtPath.Name = "txtPath";
            this.txtPath.ReadOnly = true;
            this.txtPath.Size = new System.Drawing.Size(450, 20);
            this.txtPath.TabIndex = 0;
            this.txtPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(506, 3);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 25);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            this.btnBrowse.AutoSize = true;
            // 
            // contentDoNotShowAgain
            // 
            this.contentDoNotShowAgain.Location = new System.Drawing.Point(50, 62);
            this.contentDoNotShowAgain.Margin = new System.Windows.Forms.Padding(50, 0, 0, 0);
            this.contentDoNotShowAgain.Name = "contentDoNotShowAgain";
            this.contentDoNotShowAgain.Size = new System.Drawing.Size(283, 23);
            this.contentDoNotShowAgain.TabIndex = 2;
            
            // 
            // DuplicateSetpointDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.layout);
            this.Name = "DuplicateSetpointDialog";
            this.Size = new System.Drawing.Size(590, 85);
            this.layout.ResumeLayout(false);
            this.layout.PerformLayout();
            this.pathPanel.ResumeLayout(false);
            this.pathPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
