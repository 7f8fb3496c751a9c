/*
 * A fixed-size modal warning dialog whose text and layout come from the form's resources. It shows
 * an information icon, a message and a "do not show again" check box on a window-coloured panel.
 * Its one button returns DialogResult.Cancel, the same result Esc gives through CancelButton.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.DXperience;
using Perception.Common;

namespace Perception.SensorImporter
{
 	/// <summary>
	/// Warning dialog with a "do not show again" option.
	/// </summary>
	public class OpenWarningForm : Perception.DXperience.PerceptionForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
    private Label label1;
    private Button btnClose;
    /// <summary>
    /// Internal, so code in this assembly can read the check box after ShowDialog returns.
    /// </summary>
    internal CheckBox chkDoNotShowAgain;
    private PictureBox pctIcon;
    private Panel pnlTop;

		/// <summary>
		/// Constructor. 
		/// </summary>
		public OpenWarningForm()
		{
			//
			// Required for Windows Form Designer support
			//
      
			InitializeComponent();

      // Set after InitializeComponent, so this 32x32 image replaces whatever the resources assign.
      pctIcon.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 32,32);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenWarningForm));
      this.label1 = new System.Windows.Forms.Label();
      this.chkDoNotShowAgain = new System.Windows.Forms.CheckBox();
      this.btnClose = new System.Windows.Forms.Button();
      this.pctIcon = new System.Windows.Forms.PictureBox();
      this.pnlTop = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.pctIcon)).BeginInit();
      this.pnlTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // chkDoNotShowAgain
      // 
      resources.ApplyResources(this.chkDoNotShowAgain, "chkDoNotShowAgain");
      this.chkDoNotShowAgain.Name = "chkDoNotShowAgain";
      // 
      // btnClose
      // 
      resources.ApplyResources(this.btnClose, "btnClose");
      this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnClose.Name = "btnClose";
      // 
      // pctIcon
      // 
      resources.ApplyResources(this.pctIcon, "pctIcon");
      this.pctIcon.Name = "pctIcon";
      this.pctIcon.TabStop = false;
      // 
      // pnlTop
      // 
      resources.ApplyResources(this.pnlTop, "pnlTop");
      this.pnlTop.BackColor = System.Drawing.SystemColors.Window;
      this.pnlTop.Controls.Add(this.pctIcon);
      this.pnlTop.Controls.Add(this.label1);
      this.pnlTop.Controls.Add(this.chkDoNotShowAgain);
      this.pnlTop.Name = "pnlTop";
      // 
      // OpenWarningForm
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.CancelButton = this.btnClose;
      resources.ApplyResources(this, "$this");
      this.ControlBox = false;
      this.Controls.Add(this.pnlTop);
      this.Controls.Add(this.btnClose);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "OpenWarningForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.pctIcon)).EndInit();
      this.pnlTop.ResumeLayout(false);
      this.pnlTop.PerformLayout();
      this.ResumeLayout(false);

    }
		#endregion
	}
}
