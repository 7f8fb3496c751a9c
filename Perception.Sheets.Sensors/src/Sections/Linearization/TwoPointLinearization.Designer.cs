namespace Perception.Sheets.Sensors.Sections.Linearization
{
	partial class TwoPointLinearization
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnl2Point;
		private System.Windows.Forms.Label lblY2Unit;
		private System.Windows.Forms.Label lblY1Unit;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label lblX2Unit;
		private System.Windows.Forms.Label lblX1Unit;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		protected internal System.Windows.Forms.TextBox txtY2;
		protected internal System.Windows.Forms.TextBox txtY1;
		protected internal System.Windows.Forms.Button btnMeasure2;
		protected internal System.Windows.Forms.Button btnMeasure1;
		protected internal System.Windows.Forms.TextBox txtX2;
		protected internal System.Windows.Forms.TextBox txtX1;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (TwoPointLinearization));
			this.pnl2Point = new System.Windows.Forms.Panel ();
			this.lblY2Unit = new System.Windows.Forms.Label ();
			this.lblY1Unit = new System.Windows.Forms.Label ();
			this.label8 = new System.Windows.Forms.Label ();
			this.txtY2 = new System.Windows.Forms.TextBox ();
			this.txtY1 = new System.Windows.Forms.TextBox ();
			this.lblX2Unit = new System.Windows.Forms.Label ();
			this.lblX1Unit = new System.Windows.Forms.Label ();
			this.btnMeasure2 = new System.Windows.Forms.Button ();
			this.label7 = new System.Windows.Forms.Label ();
			this.btnMeasure1 = new System.Windows.Forms.Button ();
			this.txtX2 = new System.Windows.Forms.TextBox ();
			this.txtX1 = new System.Windows.Forms.TextBox ();
			this.label5 = new System.Windows.Forms.Label ();
			this.label6 = new System.Windows.Forms.Label ();
			this.toolTip1 = new System.Windows.Forms.ToolTip (this.components);
			this.pnl2Point.SuspendLayout ();
			this.SuspendLayout ();
			// 
			// pnl2Point
			// 
			resources.ApplyResources (this.pnl2Point, "pnl2Point");
			this.pnl2Point.Controls.Add (this.lblY2Unit);
			this.pnl2Point.Controls.Add (this.lblY1Unit);
			this.pnl2Point.Controls.Add (this.label8);
			this.pnl2Point.Controls.Add (this.txtY2);
			this.pnl2Point.Controls.Add (this.txtY1);
			this.pnl2Point.Controls.Add (this.lblX2Unit);
			this.pnl2Point.Controls.Add (this.lblX1Unit);
			this.pnl2Point.Controls.Add (this.btnMeasure2);
			this.pnl2Point.Controls.Add (this.label7);
			this.pnl2Point.Controls.Add (this.btnMeasure1);
			this.pnl2Point.Controls.Add (this.txtX2);
			this.pnl2Point.Controls.Add (this.txtX1);
			this.pnl2Point.Controls.Add (this.label5);
			this.pnl2Point.Controls.Add (this.label6);
			this.pnl2Point.Name = "pnl2Point";
			// 
			// lblY2Unit
			// 
			resources.ApplyResources (this.lblY2Unit, "lblY2Unit");
			this.lblY2Unit.AutoEllipsis = true;
			this.lblY2Unit.Name = "lblY2Unit";
			// 
			// lblY1Unit
			// 
			resources.ApplyResources (this.lblY1Unit, "lblY1Unit");
			this.lblY1Unit.AutoEllipsis = true;
			this.lblY1Unit.Name = "lblY1Unit";
			// 
			// label8
			// 
			resources.ApplyResources (this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// txtY2
			// 
			resources.ApplyResources (this.txtY2, "txtY2");
			this.txtY2.Name = "txtY2";
			this.toolTip1.SetToolTip (this.txtY2, resources.GetString ("txtY2.ToolTip"));
			this.txtY2.TextChanged += new System.EventHandler (this.txtY2_TextChanged);
			this.txtY2.Validating += new System.ComponentModel.CancelEventHandler (this.txtY_Validating);
			// 
			// txtY1
			// 
			resources.ApplyResources (this.txtY1, "txtY1");
			this.txtY1.Name = "txtY1";
			this.toolTip1.SetToolTip (this.txtY1, resources.GetString ("txtY1.ToolTip"));
			this.txtY1.TextChanged += new System.EventHandler (this.txtY1_TextChanged);
			this.txtY1.Validating += new System.ComponentModel.CancelEventHandler (this.txtY_Validating);
			// 
			// lblX2Unit
			// 
			this.lblX2Unit.AutoEllipsis = true;
			resources.ApplyResources (this.lblX2Unit, "lblX2Unit");
			this.lblX2Unit.Name = "lblX2Unit";
			// 
			// lblX1Unit
			// 
			this.lblX1Unit.AutoEllipsis = true;
			resources.ApplyResources (this.lblX1Unit, "lblX1Unit");
			this.lblX1Unit.Name = "lblX1Unit";
			// 
			// btnMeasure2
			// 
			this.btnMeasure2.Image = global::Perception.Sheets.Sensors.Properties.Resources.MeasureNow_icon_16x16;
			resources.ApplyResources (this.btnMeasure2, "btnMeasure2");
			this.btnMeasure2.Name = "btnMeasure2";
			this.toolTip1.SetToolTip (this.btnMeasure2, resources.GetString ("btnMeasure2.ToolTip"));
			this.btnMeasure2.Click += new System.EventHandler (this.btnMeasure2_Click);
			// 
			// label7
			// 
			resources.ApplyResources (this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// btnMeasure1
			// 
			this.btnMeasure1.Image = global::Perception.Sheets.Sensors.Properties.Resources.MeasureNow_icon_16x16;
			resources.ApplyResources (this.btnMeasure1, "btnMeasure1");
			this.btnMeasure1.Name = "btnMeasure1";
			this.toolTip1.SetToolTip (this.btnMeasure1, resources.GetString ("btnMeasure1.ToolTip"));
			this.btnMeasure1.Click += new System.EventHandler (this.btnMeasure1_Click);
			// 
			// txtX2
			// 
			resources.ApplyResources (this.txtX2, "txtX2");
			this.txtX2.Name = "txtX2";
			this.toolTip1.SetToolTip (this.txtX2, resources.GetString ("txtX2.ToolTip"));
			this.txtX2.TextChanged += new System.EventHandler (this.txtX2_TextChanged);
			this.txtX2.Validating += new System.ComponentModel.CancelEventHandler (this.txtX_Validating);
			// 
			// txtX1
			// 
			resources.ApplyResources (this.txtX1, "txtX1");
			this.txtX1.Name = "txtX1";
			this.toolTip1.SetToolTip (this.txtX1, resources.GetString ("txtX1.ToolTip"));
			this.txtX1.TextChanged += new System.EventHandler (this.txtX1_TextChanged);
			this.txtX1.Validating += new System.ComponentModel.CancelEventHandler (this.txtX_Validating);
			// 
			// label5
			// 
			this.label5.AutoEllipsis = true;
			resources.ApplyResources (this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label6
			// 
			this.label6.AutoEllipsis = true;
			resources.ApplyResources (this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// TwoPointLinearization
			// 
			resources.ApplyResources (this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add (this.pnl2Point);
			this.Name = "TwoPointLinearization";
			this.Controls.SetChildIndex (this.pnl2Point, 0);
			this.pnl2Point.ResumeLayout (false);
			this.pnl2Point.PerformLayout ();
			this.ResumeLayout (false);
			this.PerformLayout ();
		}
		#endregion
	}
}
