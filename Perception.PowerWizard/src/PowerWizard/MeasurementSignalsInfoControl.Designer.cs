using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
    public partial class MeasurementSignalsInfoControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Panel pnlMeasuredSignals;
        private Label lblMovePages;
        private PictureBox pbNext;
        private PictureBox pbPrev;
        private PictureBox pictureBox1;
        private Label lblAnd;
        private Label lblUse;
        private Label lbl1;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

        public MeasurementSignalsInfoControl()
        {
            InitializeComponent();
            var iconPrevious = new Icon(Properties.Resources.PageButton_Prv_std, new Size(16, 16));
            this.pbPrev.Image = iconPrevious.ToBitmap();
            iconPrevious.Dispose();
            var iconNext = new Icon(Properties.Resources.PageButton_Nxt_std, new Size(16, 16));
            this.pbNext.Image = iconNext.ToBitmap();
            iconNext.Dispose();
            this.lbl1.Text = Properties.Resources.IDS_OFFSET_ANGLE_MEASUREDSIGNALS_INFO;
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MeasurementSignalsInfoControl));
            this.pnlMeasuredSignals = new Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lblMovePages = new Label();
            this.lblUse = new Label();
            this.pbPrev = new PictureBox();
            this.lblAnd = new Label();
            this.pbNext = new PictureBox();
            this.lbl1 = new Label();
            this.pnlMeasuredSignals.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.pbPrev)).BeginInit();
            ((ISupportInitialize)(this.pbNext)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMeasuredSignals
            // 
            this.pnlMeasuredSignals.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.pnlMeasuredSignals, "pnlMeasuredSignals");
            this.pnlMeasuredSignals.Name = "pnlMeasuredSignals";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.lbl1, 1, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = Perception.PowerWizard.Properties.Resources.Perc_Help_16x16;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.lblMovePages, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblUse, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pbPrev, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblAnd, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.pbNext, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // lblMovePages
            // 
            resources.ApplyResources(this.lblMovePages, "lblMovePages");
            this.lblMovePages.Name = "lblMovePages";
            // 
            // lblUse
            // 
            resources.ApplyResources(this.lblUse, "lblUse");
            this.lblUse.Name = "lblUse";
            // 
            // pbPrev
            // 
            resources.ApplyResources(this.pbPrev, "pbPrev");
            this.pbPrev.Name = "pbPrev";
            this.pbPrev.TabStop = false;
            // 
            // lblAnd
            // 
            resources.ApplyResources(this.lblAnd, "lblAnd");
            this.lblAnd.Name = "lblAnd";
            // 
            // pbNext
            // 
            resources.ApplyResources(this.pbNext, "pbNext");
            this.pbNext.Name = "pbNext";
            this.pbNext.TabStop = false;
            // 
            // lbl1
            // 
            resources.ApplyResources(this.lbl1, "lbl1");
            this.lbl1.Name = "lbl1";
            // 
            // MeasurementSignalsInfoControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMeasuredSignals);
            this.Name = "MeasurementSignalsInfoControl";
            this.pnlMeasuredSignals.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this.pbPrev)).EndInit();
            ((ISupportInitialize)(this.pbNext)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
