/*
 * Builds a header group box holding a panel of four drop-down lists and five labels, with text,
 * size and position taken from the control's resource file.
 */
using System.Windows.Forms;

namespace Perception.Sheets.Sensors.Sections;

public class ConversionSettingsUserControl : UserControl
{
	private System.ComponentModel.IContainer components;

	private Perception.Controls.HeaderGroupBox llConversionSettings;

	private System.Windows.Forms.Panel panel1;

	private System.Windows.Forms.ComboBox cmbCoupling;

	private System.Windows.Forms.Label label3;

	private System.Windows.Forms.ComboBox cmbAttenuation;

	private System.Windows.Forms.Label label2;

	private System.Windows.Forms.ComboBox cmbExcitationUnits;

	private System.Windows.Forms.ComboBox cmbExcitation;

	private System.Windows.Forms.Label label1;

	private System.Windows.Forms.Label lblCircuit;

	private System.Windows.Forms.Label label5;

	public ConversionSettingsUserControl()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Frees the component container only on an explicit dispose, not during finalization.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Layout stays suspended while children are added and resources applied, and is resumed
	/// without forcing an immediate pass.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Perception.Sheets.Sensors.Sections.ConversionSettingsUserControl));
		this.llConversionSettings = new Perception.Controls.HeaderGroupBox();
		this.panel1 = new System.Windows.Forms.Panel();
		this.cmbCoupling = new System.Windows.Forms.ComboBox();
		this.label3 = new System.Windows.Forms.Label();
		this.cmbAttenuation = new System.Windows.Forms.ComboBox();
		this.label2 = new System.Windows.Forms.Label();
		this.cmbExcitationUnits = new System.Windows.Forms.ComboBox();
		this.cmbExcitation = new System.Windows.Forms.ComboBox();
		this.label1 = new System.Windows.Forms.Label();
		this.lblCircuit = new System.Windows.Forms.Label();
		this.label5 = new System.Windows.Forms.Label();
		this.llConversionSettings.SuspendLayout();
		this.panel1.SuspendLayout();
		base.SuspendLayout();
		this.llConversionSettings.Controls.Add(this.panel1);
		resources.ApplyResources(this.llConversionSettings, "llConversionSettings");
		this.llConversionSettings.Name = "llConversionSettings";
		this.llConversionSettings.TabStop = false;
		resources.ApplyResources(this.panel1, "panel1");
		this.panel1.Controls.Add(this.cmbCoupling);
		this.panel1.Controls.Add(this.label3);
		this.panel1.Controls.Add(this.cmbAttenuation);
		this.panel1.Controls.Add(this.label2);
		this.panel1.Controls.Add(this.cmbExcitationUnits);
		this.panel1.Controls.Add(this.cmbExcitation);
		this.panel1.Controls.Add(this.label1);
		this.panel1.Controls.Add(this.lblCircuit);
		this.panel1.Controls.Add(this.label5);
		this.panel1.Name = "panel1";
		resources.ApplyResources(this.cmbCoupling, "cmbCoupling");
		this.cmbCoupling.FormattingEnabled = true;
		this.cmbCoupling.Name = "cmbCoupling";
		resources.ApplyResources(this.label3, "label3");
		this.label3.Name = "label3";
		resources.ApplyResources(this.cmbAttenuation, "cmbAttenuation");
		this.cmbAttenuation.FormattingEnabled = true;
		this.cmbAttenuation.Name = "cmbAttenuation";
		resources.ApplyResources(this.label2, "label2");
		this.label2.Name = "label2";
		resources.ApplyResources(this.cmbExcitationUnits, "cmbExcitationUnits");
		this.cmbExcitationUnits.FormattingEnabled = true;
		this.cmbExcitationUnits.Name = "cmbExcitationUnits";
		resources.ApplyResources(this.cmbExcitation, "cmbExcitation");
		this.cmbExcitation.FormattingEnabled = true;
		this.cmbExcitation.Name = "cmbExcitation";
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		resources.ApplyResources(this.lblCircuit, "lblCircuit");
		this.lblCircuit.Name = "lblCircuit";
		resources.ApplyResources(this.label5, "label5");
		this.label5.Name = "label5";
		resources.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.llConversionSettings);
		base.Name = "ConversionSettingsUserControl";
		this.llConversionSettings.ResumeLayout(false);
		this.panel1.ResumeLayout(false);
		base.ResumeLayout(false);
	}
}
