using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;

namespace Perception.PowerWizard
{
	partial class DisplayDropDownSetupControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayDropDownSetupControl));
			this.pnlLayout = new System.Windows.Forms.Panel();
			this.pnlOverlappedSeperated = new System.Windows.Forms.Panel();
			this.rbOverlapped = new System.Windows.Forms.RadioButton();
			this.rbSeparated = new System.Windows.Forms.RadioButton();
			this.tllLayout = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.pnlAppearance = new System.Windows.Forms.Panel();
			this.tllAppearance = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.cbShowGrid = new System.Windows.Forms.CheckBox();
			this.pnlTraces = new System.Windows.Forms.Panel();
			this.tllTraces = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlLayout.SuspendLayout();
			this.pnlOverlappedSeperated.SuspendLayout();
			this.pnlAppearance.SuspendLayout();
			this.pnlTraces.SuspendLayout();
			this.SuspendLayout();
			// 
			// tvDataSources
			// 
			this.tvDataSources.LineColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.tvDataSources, "tvDataSources");
			// 
			// pnlLayout
			// 
			resources.ApplyResources(this.pnlLayout, "pnlLayout");
			this.pnlLayout.Controls.Add(this.pnlOverlappedSeperated);
			this.pnlLayout.Controls.Add(this.tllLayout);
			this.pnlLayout.Name = "pnlLayout";
			// 
			// pnlOverlappedSeperated
			// 
			resources.ApplyResources(this.pnlOverlappedSeperated, "pnlOverlappedSeperated");
			this.pnlOverlappedSeperated.BackColor = System.Drawing.Color.Transparent;
			this.pnlOverlappedSeperated.Controls.Add(this.rbOverlapped);
			this.pnlOverlappedSeperated.Controls.Add(this.rbSeparated);
			this.pnlOverlappedSeperated.Name = "pnlOverlappedSeperated";
			// 
			// rbOverlapped
			// 
			resources.ApplyResources(this.rbOverlapped, "rbOverlapped");
			this.rbOverlapped.Name = "rbOverlapped";
			this.rbOverlapped.TabStop = true;
			this.rbOverlapped.UseVisualStyleBackColor = true;
			// 
			// rbSeparated
			// 
			resources.ApplyResources(this.rbSeparated, "rbSeparated");
			this.rbSeparated.Name = "rbSeparated";
			this.rbSeparated.TabStop = true;
			this.rbSeparated.UseVisualStyleBackColor = true;
			// 
			// tllLayout
			// 
			resources.ApplyResources(this.tllLayout, "tllLayout");
			this.tllLayout.Name = "tllLayout";
			// 
			// pnlAppearance
			// 
			resources.ApplyResources(this.pnlAppearance, "pnlAppearance");
			this.pnlAppearance.Controls.Add(this.tllAppearance);
			this.pnlAppearance.Controls.Add(this.cbShowGrid);
			this.pnlAppearance.Name = "pnlAppearance";
			// 
			// tllAppearance
			// 
			resources.ApplyResources(this.tllAppearance, "tllAppearance");
			this.tllAppearance.Name = "tllAppearance";
			// 
			// cbShowGrid
			// 
			resources.ApplyResources(this.cbShowGrid, "cbShowGrid");
			this.cbShowGrid.Name = "cbShowGrid";
			this.cbShowGrid.UseVisualStyleBackColor = true;
			// 
			// pnlTraces
			// 
			resources.ApplyResources(this.pnlTraces, "pnlTraces");
			this.pnlTraces.Controls.Add(this.tllTraces);
			this.pnlTraces.Name = "pnlTraces";
			// 
			// tllTraces
			// 
			resources.ApplyResources(this.tllTraces, "tllTraces");
			this.tllTraces.Name = "tllTraces";
			// 
			// DisplayDropDownSetupControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.pnlTraces);
			this.Controls.Add(this.pnlAppearance);
			this.Controls.Add(this.pnlLayout);
			this.Name = "DisplayDropDownSetupControl";
			this.Controls.SetChildIndex(this.pnlLayout, 0);
			this.Controls.SetChildIndex(this.pnlAppearance, 0);
			this.Controls.SetChildIndex(this.pnlTraces, 0);
			this.Controls.SetChildIndex(this.tvDataSources, 0);
			this.pnlLayout.ResumeLayout(false);
			this.pnlOverlappedSeperated.ResumeLayout(false);
			this.pnlOverlappedSeperated.PerformLayout();
			this.pnlAppearance.ResumeLayout(false);
			this.pnlAppearance.PerformLayout();
			this.pnlTraces.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private Panel pnlLayout;
		private System.Windows.Forms.Panel pnlOverlappedSeperated;
		private System.Windows.Forms.RadioButton rbOverlapped;
		private System.Windows.Forms.RadioButton rbSeparated;
		private System.Windows.Forms.Panel pnlAppearance;
		private TransparentLinedLabel tllAppearance;
		private System.Windows.Forms.CheckBox cbShowGrid;
		private TransparentLinedLabel tllLayout;
		private System.Windows.Forms.Panel pnlTraces;
		private TransparentLinedLabel tllTraces;
		private ToolTip toolTip;
	}
}
