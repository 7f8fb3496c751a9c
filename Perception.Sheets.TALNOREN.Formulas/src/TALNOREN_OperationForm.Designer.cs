namespace Perception.Sheets.TALNOREN.Formulas
{
    partial class TALNOREN_OperationForm
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Perception.CSI.Support.PerceptionDisplay TALNOREN_Display;
        private TALNOREN_Table talnoRen_Table1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TALNOREN_OperationForm));
            this.mainMenu1 = new MainMenu();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.TALNOREN_Display = new Perception.CSI.Support.PerceptionDisplay();
            this.talnoRen_Table1 = new TALNOREN_Table();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            resources.ApplyResources(this.mainMenu1, "mainMenu1");
            this.mainMenu1.Name = "mainMenu1";
            this.mainMenu1.SizeChanged += new System.EventHandler(this.mainMenu1_SizeChanged);
            this.mainMenu1.Enter += new System.EventHandler(this.ComponentEnter);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.TALNOREN_Display);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.talnoRen_Table1);
            this.splitContainer1.Panel2.Enter += new System.EventHandler(this.ComponentEnter);
            this.splitContainer1.Resize += new System.EventHandler(this.splitContainer1_Resize);
            // 
            // TALNOREN_Display
            // 
            resources.ApplyResources(this.TALNOREN_Display, "TALNOREN_Display");
            this.TALNOREN_Display.Name = "TALNOREN_Display";
            this.TALNOREN_Display.UserName = "TALNOREN Display";
            this.TALNOREN_Display.Enter += new System.EventHandler(this.ComponentEnter);
            // 
            // talnoRen_Table1
            // 
            resources.ApplyResources(this.talnoRen_Table1, "talnoRen_Table1");
            this.talnoRen_Table1.Name = "talnoRen_Table1";
            this.talnoRen_Table1.Enter += new System.EventHandler(this.talnoRen_Table1_Enter);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 5000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // TALNOREN_OperationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.mainMenu1);
            this.Name = "TALNOREN_OperationForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
