using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.Conversion;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
	partial class PolynomialLinearization
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				// Disposing the container also disposes toolTip1, which InitializeComponent
				// registers with it.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolynomialLinearization));
			this.lblOrder = new System.Windows.Forms.Label();
			this.nudOrder = new System.Windows.Forms.NumericUpDown();
			this.tlpPoly = new System.Windows.Forms.TableLayoutPanel();
			this.lblUnits1 = new System.Windows.Forms.Label();
			this.lblUnits2 = new System.Windows.Forms.Label();
			this.lblUnits3 = new System.Windows.Forms.Label();
			this.lblUnits4 = new System.Windows.Forms.Label();
			this.lblUnits5 = new System.Windows.Forms.Label();
			this.lblUnits6 = new System.Windows.Forms.Label();
			this.lblUnits7 = new System.Windows.Forms.Label();
			this.lblUnits8 = new System.Windows.Forms.Label();
			this.lblUnits9 = new System.Windows.Forms.Label();
			this.lblOffsetUnits = new System.Windows.Forms.Label();
			this.txtOffset = new System.Windows.Forms.TextBox();
			this.txtX1 = new System.Windows.Forms.TextBox();
			this.txtX2 = new System.Windows.Forms.TextBox();
			this.txtX3 = new System.Windows.Forms.TextBox();
			this.txtX4 = new System.Windows.Forms.TextBox();
			this.txtX5 = new System.Windows.Forms.TextBox();
			this.txtX6 = new System.Windows.Forms.TextBox();
			this.txtX7 = new System.Windows.Forms.TextBox();
			this.lblX9 = new System.Windows.Forms.Label();
			this.txtX8 = new System.Windows.Forms.TextBox();
			this.lblX8 = new System.Windows.Forms.Label();
			this.lblX7 = new System.Windows.Forms.Label();
			this.lblX6 = new System.Windows.Forms.Label();
			this.lblX5 = new System.Windows.Forms.Label();
			this.lblX3 = new System.Windows.Forms.Label();
			this.lblX4 = new System.Windows.Forms.Label();
			this.lblX2 = new System.Windows.Forms.Label();
			this.lblOffset = new System.Windows.Forms.Label();
			this.txtX9 = new System.Windows.Forms.TextBox();
			this.lblX1 = new System.Windows.Forms.Label();
			this.txtElectricalRangeFrom = new System.Windows.Forms.TextBox();
			this.txtElectricalRangeTo = new System.Windows.Forms.TextBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.cbRelDeviation = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.nudOrder)).BeginInit();
			this.tlpPoly.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblOrder
			// 
			resources.ApplyResources(this.lblOrder, "lblOrder");
			this.lblOrder.Name = "lblOrder";
			// 
			// nudOrder
			// 
			resources.ApplyResources(this.nudOrder, "nudOrder");
			this.nudOrder.Maximum = new decimal(new int[] {
			9,
			0,
			0,
			0});
			this.nudOrder.Minimum = new decimal(new int[] {
			2,
			0,
			0,
			0});
			this.nudOrder.Name = "nudOrder";
			this.toolTip1.SetToolTip(this.nudOrder, resources.GetString("nudOrder.ToolTip"));
			this.nudOrder.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.nudOrder.ValueChanged += new System.EventHandler(this.nudOrder_ValueChanged);
			// 
			// tlpPoly
			// 
			resources.ApplyResources(this.tlpPoly, "tlpPoly");
			this.tlpPoly.Controls.Add(this.lblUnits1, 2, 8);
			this.tlpPoly.Controls.Add(this.lblUnits2, 2, 7);
			this.tlpPoly.Controls.Add(this.lblUnits3, 2, 6);
			this.tlpPoly.Controls.Add(this.lblUnits4, 2, 5);
			this.tlpPoly.Controls.Add(this.lblUnits5, 2, 4);
			this.tlpPoly.Controls.Add(this.lblUnits6, 2, 3);
			this.tlpPoly.Controls.Add(this.lblUnits7, 2, 2);
			this.tlpPoly.Controls.Add(this.lblUnits8, 2, 1);
			this.tlpPoly.Controls.Add(this.lblUnits9, 2, 0);
			this.tlpPoly.Controls.Add(this.lblOffsetUnits, 2, 9);
			this.tlpPoly.Controls.Add(this.txtOffset, 1, 9);
			this.tlpPoly.Controls.Add(this.txtX1, 1, 8);
			this.tlpPoly.Controls.Add(this.txtX2, 1, 7);
			this.tlpPoly.Controls.Add(this.txtX3, 1, 6);
			this.tlpPoly.Controls.Add(this.txtX4, 1, 5);
			this.tlpPoly.Controls.Add(this.txtX5, 1, 4);
			this.tlpPoly.Controls.Add(this.txtX6, 1, 3);
			this.tlpPoly.Controls.Add(this.txtX7, 1, 2);
			this.tlpPoly.Controls.Add(this.lblX9, 0, 0);
			this.tlpPoly.Controls.Add(this.txtX8, 1, 1);
			this.tlpPoly.Controls.Add(this.lblX8, 0, 1);
			this.tlpPoly.Controls.Add(this.lblX7, 0, 2);
			this.tlpPoly.Controls.Add(this.lblX6, 0, 3);
			this.tlpPoly.Controls.Add(this.lblX5, 0, 4);
			this.tlpPoly.Controls.Add(this.lblX3, 0, 6);
			this.tlpPoly.Controls.Add(this.lblX4, 0, 5);
			this.tlpPoly.Controls.Add(this.lblX2, 0, 7);
			this.tlpPoly.Controls.Add(this.lblOffset, 0, 9);
			this.tlpPoly.Controls.Add(this.txtX9, 1, 0);
			this.tlpPoly.Controls.Add(this.lblX1, 0, 8);
			this.tlpPoly.Name = "tlpPoly";
			// 
			// lblUnits1
			// 
			this.lblUnits1.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits1, "lblUnits1");
			this.lblUnits1.Name = "lblUnits1";
			// 
			// lblUnits2
			// 
			this.lblUnits2.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits2, "lblUnits2");
			this.lblUnits2.Name = "lblUnits2";
			// 
			// lblUnits3
			// 
			this.lblUnits3.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits3, "lblUnits3");
			this.lblUnits3.Name = "lblUnits3";
			// 
			// lblUnits4
			// 
			this.lblUnits4.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits4, "lblUnits4");
			this.lblUnits4.Name = "lblUnits4";
			// 
			// lblUnits5
			// 
			this.lblUnits5.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits5, "lblUnits5");
			this.lblUnits5.Name = "lblUnits5";
			// 
			// lblUnits6
			// 
			this.lblUnits6.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits6, "lblUnits6");
			this.lblUnits6.Name = "lblUnits6";
			// 
			// lblUnits7
			// 
			this.lblUnits7.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits7, "lblUnits7");
			this.lblUnits7.Name = "lblUnits7";
			// 
			// lblUnits8
			// 
			this.lblUnits8.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits8, "lblUnits8");
			this.lblUnits8.Name = "lblUnits8";
			// 
			// lblUnits9
			// 
			this.lblUnits9.AutoEllipsis = true;
			resources.ApplyResources(this.lblUnits9, "lblUnits9");
			this.lblUnits9.Name = "lblUnits9";
			// 
			// lblOffsetUnits
			// 
			this.lblOffsetUnits.AutoEllipsis = true;
			resources.ApplyResources(this.lblOffsetUnits, "lblOffsetUnits");
			this.lblOffsetUnits.Name = "lblOffsetUnits";
			// 
			// txtOffset
			// 
			resources.ApplyResources(this.txtOffset, "txtOffset");
			this.txtOffset.Name = "txtOffset";
			this.toolTip1.SetToolTip(this.txtOffset, resources.GetString("txtOffset.ToolTip"));
			this.txtOffset.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtOffset.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX1
			// 
			resources.ApplyResources(this.txtX1, "txtX1");
			this.txtX1.Name = "txtX1";
			this.toolTip1.SetToolTip(this.txtX1, resources.GetString("txtX1.ToolTip"));
			this.txtX1.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX1.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX2
			// 
			resources.ApplyResources(this.txtX2, "txtX2");
			this.txtX2.Name = "txtX2";
			this.toolTip1.SetToolTip(this.txtX2, resources.GetString("txtX2.ToolTip"));
			this.txtX2.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX2.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX3
			// 
			resources.ApplyResources(this.txtX3, "txtX3");
			this.txtX3.Name = "txtX3";
			this.toolTip1.SetToolTip(this.txtX3, resources.GetString("txtX3.ToolTip"));
			this.txtX3.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX3.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX4
			// 
			resources.ApplyResources(this.txtX4, "txtX4");
			this.txtX4.Name = "txtX4";
			this.toolTip1.SetToolTip(this.txtX4, resources.GetString("txtX4.ToolTip"));
			this.txtX4.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX4.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX5
			// 
			resources.ApplyResources(this.txtX5, "txtX5");
			this.txtX5.Name = "txtX5";
			this.toolTip1.SetToolTip(this.txtX5, resources.GetString("txtX5.ToolTip"));
			this.txtX5.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX5.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX6
			// 
			resources.ApplyResources(this.txtX6, "txtX6");
			this.txtX6.Name = "txtX6";
			this.toolTip1.SetToolTip(this.txtX6, resources.GetString("txtX6.ToolTip"));
			this.txtX6.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX6.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// txtX7
			// 
			resources.ApplyResources(this.txtX7, "txtX7");
			this.txtX7.Name = "txtX7";
			this.toolTip1.SetToolTip(this.txtX7, resources.GetString("txtX7.ToolTip"));
			this.txtX7.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX7.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// lblX9
			// 
			resources.ApplyResources(this.lblX9, "lblX9");
			this.lblX9.Name = "lblX9";
			// 
			// txtX8
			// 
			resources.ApplyResources(this.txtX8, "txtX8");
			this.txtX8.Name = "txtX8";
			this.toolTip1.SetToolTip(this.txtX8, resources.GetString("txtX8.ToolTip"));
			this.txtX8.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX8.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// lblX8
			// 
			resources.ApplyResources(this.lblX8, "lblX8");
			this.lblX8.Name = "lblX8";
			// 
			// lblX7
			// 
			resources.ApplyResources(this.lblX7, "lblX7");
			this.lblX7.Name = "lblX7";
			// 
			// lblX6
			// 
			resources.ApplyResources(this.lblX6, "lblX6");
			this.lblX6.Name = "lblX6";
			// 
			// lblX5
			// 
			resources.ApplyResources(this.lblX5, "lblX5");
			this.lblX5.Name = "lblX5";
			// 
			// lblX3
			// 
			resources.ApplyResources(this.lblX3, "lblX3");
			this.lblX3.Name = "lblX3";
			// 
			// lblX4
			// 
			resources.ApplyResources(this.lblX4, "lblX4");
			this.lblX4.Name = "lblX4";
			// 
			// lblX2
			// 
			resources.ApplyResources(this.lblX2, "lblX2");
			this.lblX2.Name = "lblX2";
			// 
			// lblOffset
			// 
			resources.ApplyResources(this.lblOffset, "lblOffset");
			this.lblOffset.Name = "lblOffset";
			// 
			// txtX9
			// 
			resources.ApplyResources(this.txtX9, "txtX9");
			this.txtX9.Name = "txtX9";
			this.toolTip1.SetToolTip(this.txtX9, resources.GetString("txtX9.ToolTip"));
			this.txtX9.TextChanged += new System.EventHandler(this.txtX_TextChanged);
			this.txtX9.Validating += new System.ComponentModel.CancelEventHandler(this.txtX_Validating);
			// 
			// lblX1
			// 
			resources.ApplyResources(this.lblX1, "lblX1");
			this.lblX1.Name = "lblX1";
			// 
			// txtElectricalRangeFrom
			// 
			resources.ApplyResources(this.txtElectricalRangeFrom, "txtElectricalRangeFrom");
			this.txtElectricalRangeFrom.Name = "txtElectricalRangeFrom";
			this.toolTip1.SetToolTip(this.txtElectricalRangeFrom, resources.GetString("txtElectricalRangeFrom.ToolTip"));
			this.txtElectricalRangeFrom.TextChanged += new System.EventHandler(this.txtElectricalRangeFrom_TextChanged);
			this.txtElectricalRangeFrom.Validating += new System.ComponentModel.CancelEventHandler(this.txtElectricalRange_Validating);
			// 
			// txtElectricalRangeTo
			// 
			resources.ApplyResources(this.txtElectricalRangeTo, "txtElectricalRangeTo");
			this.txtElectricalRangeTo.Name = "txtElectricalRangeTo";
			this.toolTip1.SetToolTip(this.txtElectricalRangeTo, resources.GetString("txtElectricalRangeTo.ToolTip"));
			this.txtElectricalRangeTo.TextChanged += new System.EventHandler(this.txtElectricalRangeTo_TextChanged);
			this.txtElectricalRangeTo.Validating += new System.ComponentModel.CancelEventHandler(this.txtElectricalRange_Validating);
			// 
			// cbRelDeviation
			// 
			resources.ApplyResources(this.cbRelDeviation, "cbRelDeviation");
			this.cbRelDeviation.Checked = true;
			this.cbRelDeviation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbRelDeviation.Name = "cbRelDeviation";
			this.toolTip1.SetToolTip(this.cbRelDeviation, resources.GetString("cbRelDeviation.ToolTip"));
			this.cbRelDeviation.CheckedChanged += new System.EventHandler(this.cbRelDeviation_CheckedChanged);
			// 
			// PolynomialLinearization
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.cbRelDeviation);
			this.Controls.Add(this.txtElectricalRangeTo);
			this.Controls.Add(this.txtElectricalRangeFrom);
			this.Controls.Add(this.tlpPoly);
			this.Controls.Add(this.nudOrder);
			this.Controls.Add(this.lblOrder);
			this.Name = "PolynomialLinearization";
			this.Controls.SetChildIndex(this.lblOrder, 0);
			this.Controls.SetChildIndex(this.nudOrder, 0);
			this.Controls.SetChildIndex(this.tlpPoly, 0);
			this.Controls.SetChildIndex(this.txtElectricalRangeFrom, 0);
			this.Controls.SetChildIndex(this.txtElectricalRangeTo, 0);
			this.Controls.SetChildIndex(this.cbRelDeviation, 0);
			((System.ComponentModel.ISupportInitialize)(this.nudOrder)).EndInit();
			this.tlpPoly.ResumeLayout(false);
			this.tlpPoly.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// tlpPoly puts the x⁹ row on top and the offset row last. SetupPolynomial sets these label
		/// texts at run time.
		/// </summary>
		private Label lblX9;
		private Label lblX8;
		private Label lblX7;
		private Label lblX6;
		private Label lblX5;
		private Label lblX3;
		private Label lblX4;
		private Label lblX2;
		private Label lblX1;
		private Label lblOffset;
		private TextBox txtX9;
		private TextBox txtOffset;
		/// <summary>
		/// This is protected internal so derived panels can reach it. txtX1 holds the coefficient
		/// of x¹.
		/// </summary>
		protected internal TextBox txtX1;
		private TextBox txtX2;
		private TextBox txtX3;
		private TextBox txtX4;
		private TextBox txtX5;
		private TextBox txtX6;
		private TextBox txtX7;
		private TextBox txtX8;
		private TextBox txtElectricalRangeFrom;
		private TextBox txtElectricalRangeTo;
		/// <summary>
		/// InitializeComponent limits this to 2..9, and SetLinearizationSettings clamps incoming
		/// coefficient counts into that range.
		/// </summary>
		protected internal NumericUpDown nudOrder;
		protected internal TableLayoutPanel tlpPoly;
		protected internal Label lblOrder;
		private ToolTip toolTip1;
		private CheckBox cbRelDeviation;
		private Label lblOffsetUnits;
		private Label lblUnits1;
		private Label lblUnits2;
		private Label lblUnits3;
		private Label lblUnits4;
		private Label lblUnits5;
		private Label lblUnits6;
		private Label lblUnits7;
		private Label lblUnits8;
		private Label lblUnits9;
	}
}
