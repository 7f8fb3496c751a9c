namespace Perception.PowerWizard
{
    partial class MotorProperties
    {
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorProperties));
            this.lbNrlPolePairs = new System.Windows.Forms.Label();
            this.numPolePairs = new System.Windows.Forms.NumericUpDown();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.tllMotorProperties = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.cbMotorProperties = new System.Windows.Forms.Button();
            this.doubleBufferedTableLayoutPanel1 = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.numPolePairs)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.doubleBufferedTableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbNrlPolePairs
            // 
            resources.ApplyResources(this.lbNrlPolePairs, "lbNrlPolePairs");
            this.lbNrlPolePairs.Name = "lbNrlPolePairs";
            // 
            // numPolePairs
            // 
            resources.ApplyResources(this.numPolePairs, "numPolePairs");
            this.numPolePairs.Minimum = new decimal(new int[] {1, 0, 0, 0});
            this.numPolePairs.Name = "numPolePairs";
            this.numPolePairs.Value = new decimal(new int[] {1, 0, 0, 0});
            this.numPolePairs.ValueChanged += new System.EventHandler(this.numPolePairs_ValueChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.tllMotorProperties);
            this.pnlHeader.Controls.Add(this.cbMotorProperties);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            // 
            // tllMotorProperties
            // 
            resources.ApplyResources(this.tllMotorProperties, "tllMotorProperties");
            this.tllMotorProperties.LineColor = System.Drawing.Color.LightGray;
            this.tllMotorProperties.Name = "tllMotorProperties";
            // 
            // cbMotorProperties
            // 
            resources.ApplyResources(this.cbMotorProperties, "cbMotorProperties");
            this.cbMotorProperties.Image = global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
            this.cbMotorProperties.Name = "cbMotorProperties";
            // 
            // doubleBufferedTableLayoutPanel1
            // 
            resources.ApplyResources(this.doubleBufferedTableLayoutPanel1, "doubleBufferedTableLayoutPanel1");
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.lbNrlPolePairs, 0, 0);
            this.doubleBufferedTableLayoutPanel1.Controls.Add(this.numPolePairs, 1, 0);
            this.doubleBufferedTableLayoutPanel1.Name = "doubleBufferedTableLayoutPanel1";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.pnlHeader);
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.doubleBufferedTableLayoutPanel1);
            this.panel2.Name = "panel2";
            // 
            // MotorProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this, "$this");
            this.Name = "MotorProperties";
            ((System.ComponentModel.ISupportInitialize)(this.numPolePairs)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanel1.ResumeLayout(false);
            this.doubleBufferedTableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lbNrlPolePairs;
        private System.Windows.Forms.NumericUpDown numPolePairs;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlHeader;
        private Perception.Controls.Extended_Controls.TransparentLinedLabel tllMotorProperties;
        private System.Windows.Forms.Button cbMotorProperties;
        private Perception.Controls.DoubleBufferedTableLayoutPanel doubleBufferedTableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
    }
}
