namespace Perception.UserKeys
{
    partial class FontSelectorSimple
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnFont;
        private System.Windows.Forms.Label lblFont;
        private System.Windows.Forms.Label lblFontLabel;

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
            this.btnFont = new System.Windows.Forms.Button();
            this.lblFont = new System.Windows.Forms.Label();
            this.lblFontLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnFont
            // 
            this.btnFont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFont.Location = new System.Drawing.Point(287, 0);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(75, 23);
            this.btnFont.TabIndex = 2;
            this.btnFont.Text = "&Select...";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // lblFont
            // 
            this.lblFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFont.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lblFont.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.lblFont.Location = new System.Drawing.Point(58, 1);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(223, 20);
            this.lblFont.TabIndex = 1;
            this.lblFont.Text = "label3";
            this.lblFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFont.TextChanged += new System.EventHandler(this.lblFont_TextChanged);
            // 
            // lblFontLabel
            // 
            this.lblFontLabel.AutoSize = true;
            this.lblFontLabel.Location = new System.Drawing.Point(0, 5);
            this.lblFontLabel.Name = "lblFontLabel";
            this.lblFontLabel.Size = new System.Drawing.Size(31, 13);
            this.lblFontLabel.TabIndex = 0;
            this.lblFontLabel.Text = "Font:";
            // 
            // FontSelectorSimple
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnFont);
            this.Controls.Add(this.lblFont);
            this.Controls.Add(this.lblFontLabel);
            this.Name = "FontSelectorSimple";
            this.Size = new System.Drawing.Size(362, 23);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
