/*
 * WinForms control that lets the user pick channels for two sides, A and B, each with an M combo
 * and an n combo arranged around a centered differential image. The constructor styles the four
 * label and combo pairs, hands the measurement method to SetMeasurementMethod and fills the combos
 * from its config setup. It then lays the controls out and hooks each combo through HookComboBox,
 * and the Disposed handler unhooks them again. The channel types offered and reported back depend
 * on the FREQUENCY and FREQUENCY_DRIVE capabilities of the method's requirements. Layout is redone
 * on every size change, and painting only draws the image.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods
{
	[ExcludeFromCodeCoverage]
	internal class eAxleMM_UserControl : CustomChannelSelection<MechanicalConfigurationSetupRequirements>
	{
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public eAxleMM_UserControl(IPWMeasurementMethod measurementMethod)
		{
			InitializeComponent();

            // Double buffering with all painting in WM_PAINT; ResizeRedraw is off, so a resize
            // alone does not invalidate the whole surface.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            DiagramHelper.InitControls(lbl_M_A, cmb_M_Channel_A);
            DiagramHelper.InitControls(lbl_n_A, cmb_n_Channel_A);
            DiagramHelper.InitControls(lbl_M_B, cmb_M_Channel_B);
            DiagramHelper.InitControls(lbl_n_B, cmb_n_Channel_B);

            // The method is set before SetConfigSetup, which reads MeasurementMethod.Requirements.
            // A null method passes a null config setup through ?.
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);

            // Layout runs after the combos are filled, because combo widths are measured from
            // their current text.
            PositionLabels();

            HookUI();
            Disposed += OnDisposed;
        }

        #endregion

        #region Overrides

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            PositionLabels();
        }

        protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

            DrawMeasurementMethod(e.Graphics);
        }

        
        /// <summary>
        /// Runs on the UI thread via UIInvokers. The M controls sit left of the image, with the
        /// combo flush against it and the label outside. The n controls sit right of the image,
        /// with the label flush against it. Side A rows start 66 pixels above the vertical center,
        /// and side B rows end 66 pixels below it. Example: Height 300 and combo height 21 give an
        /// A top of 84 and a B top of 150 + 66 - 21 = 195.
        /// </summary>
        protected override void PositionLabels()
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                int width = Width;
                int height = Height;
                int channelControlMargin = 66;

                int phaseLabelWidth = DiagramHelper.GetMaxWidthFromControls(0, lbl_M_A, lbl_M_B);
                int channelComboBoxWidth = DiagramHelper.GetMaxWidthFromControls(0, cmb_M_Channel_A, cmb_M_Channel_B);
                int orderLabelWidth = DiagramHelper.GetMaxWidthFromControls(0, lbl_n_A, lbl_n_B);
                int orderComboBoxWidth = DiagramHelper.GetMaxWidthFromControls(0, cmb_n_Channel_A, cmb_n_Channel_B);

                // set widths
                lbl_M_A.Width = phaseLabelWidth;
                // Every combo, M and n, gets the M combo width, and A and B share each width so
                // their columns line up.
                cmb_M_Channel_A.Width = channelComboBoxWidth;
                lbl_M_B.Width = phaseLabelWidth;
                cmb_M_Channel_B.Width = channelComboBoxWidth;

                lbl_n_A.Width = orderLabelWidth;
                cmb_n_Channel_A.Width = channelComboBoxWidth;
                lbl_n_B.Width = orderLabelWidth;
                cmb_n_Channel_B.Width = channelComboBoxWidth;

                // set tops
                cmb_M_Channel_A.Top = lbl_M_A.Top = height / 2 - channelControlMargin;
                cmb_n_Channel_A.Top = lbl_n_A.Top = height / 2 - channelControlMargin;
                cmb_M_Channel_B.Top = lbl_M_B.Top = height / 2 + channelControlMargin - cmb_n_Channel_B.Height;
                cmb_n_Channel_B.Top = lbl_n_B.Top = height / 2 + channelControlMargin - cmb_n_Channel_B.Height;

                // set lefts
                cmb_M_Channel_A.Left = ImageLeft - cmb_M_Channel_A.Width;
                lbl_M_A.Left = cmb_M_Channel_A.Left - lbl_M_A.Width;
                lbl_n_A.Left = ImageRight;
                cmb_n_Channel_A.Left = lbl_n_A.Right;
                
                cmb_M_Channel_B.Left = ImageLeft - cmb_M_Channel_B.Width;
                lbl_M_B.Left = cmb_M_Channel_B.Left - lbl_M_B.Width;
                lbl_n_B.Left = ImageRight;
                cmb_n_Channel_B.Left = lbl_n_B.Right;

                toolTip1.SetToolTip(cmb_M_Channel_A, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_n_Channel_A, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_M_Channel_B, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_n_Channel_B, Properties.Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }

        /// <summary>
        /// M combos list Frequency channels when the FREQUENCY capability is positive, otherwise
        /// RPM. n combos list FrequencyDrive when FREQUENCY_DRIVE is positive, otherwise
        /// TachometerInterfaceDrive. The third argument is 0 for side A and 1 for side B.
        /// </summary>
        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            UIInvokers.InvokeOnUI(this, () =>
            {
                int nCapFrequency = MeasurementMethod.Requirements.GetCapability(PWCapsInt.FREQUENCY);
                PWChannelType typeM = nCapFrequency > 0 ? PWChannelType.Frequency : PWChannelType.RPM;

                FillChannelCombo(configSetup, cmb_M_Channel_A, 0, typeM);
                FillChannelCombo(configSetup, cmb_M_Channel_B, 1, typeM);

                int nCapFrequencyDrive = MeasurementMethod.Requirements.GetCapability(PWCapsInt.FREQUENCY_DRIVE);
                PWChannelType typeDrive = 0 < nCapFrequencyDrive ? PWChannelType.FrequencyDrive : PWChannelType.TachometerInterfaceDrive;

                FillChannelCombo(configSetup, cmb_n_Channel_A, 0, typeDrive);
                FillChannelCombo(configSetup, cmb_n_Channel_B, 1, typeDrive);
                
            });
        }

        /// <summary>
        /// Side A combos map to phase 1; anything else, including controls that are not combos
        /// here, maps to 2.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            return (callingControl == cmb_n_Channel_A || callingControl == cmb_M_Channel_A) ? 1 : 2;
        }

        /// <summary>
        /// Repeats the type choice of SetConfigSetup. The n combos get the drive type, and every
        /// other control, not only the M combos, gets Frequency or RPM.
        /// </summary>
        protected override PWChannelType GetTypeFromControl(object control)
        {
            int nCapFrequencyDrive = MeasurementMethod.Requirements.GetCapability(PWCapsInt.FREQUENCY_DRIVE);
            if(control == cmb_n_Channel_A || control == cmb_n_Channel_B)
            {
                if(0 < nCapFrequencyDrive)
                {
                    return PWChannelType.FrequencyDrive;
                }
            }
            if (control == cmb_n_Channel_A || control == cmb_n_Channel_B)
            {
                return PWChannelType.TachometerInterfaceDrive;
            }

            int nCapFrequency = MeasurementMethod.Requirements.GetCapability(PWCapsInt.FREQUENCY);
            if(0 < nCapFrequency)
            {
                return PWChannelType.Frequency;
            }
            return PWChannelType.RPM;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Left x of the image when centered horizontally; ImageRight gives the right x. Example:
        /// Width 600 and an image 200 wide give 200 and 400.
        /// </summary>
        private int ImageLeft
        {
            get
            {
                Image img = Resources.IMG_MECH_DIFFERENTIAL;
                int width = this.Width;
                return width / 2 - img.Width / 2;
            }
        }

        private int ImageRight
        {
            get
            {
                Image img = Resources.IMG_MECH_DIFFERENTIAL;
                int width = this.Width;
                return width / 2 + img.Width / 2;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Draws the image at its natural size, centered both ways; PositionLabels uses the same
        /// ImageLeft, so the controls sit flush against it.
        /// </summary>
        private void DrawMeasurementMethod(Graphics graphics)
        {
            Image img = Resources.IMG_MECH_DIFFERENTIAL;
            int imgLeft = ImageLeft;
            int imgTop = (Height - img.Height) / 2;
            Rectangle rect = new Rectangle(imgLeft, imgTop, img.Width, img.Height);

            graphics.DrawImage(img, rect);
        }

        #region Hook/Unhook

        /// <summary>
        /// Each combo hooked here is unhooked in UnhookUI when the control is disposed, so a new
        /// combo must be added to both lists.
        /// </summary>
        private void HookUI()
        {
            HookComboBox(cmb_M_Channel_A);
            HookComboBox(cmb_n_Channel_A);
            HookComboBox(cmb_M_Channel_B);
            HookComboBox(cmb_n_Channel_B);
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_M_Channel_A);
            UnhookComboBox(cmb_n_Channel_A);
            UnhookComboBox(cmb_M_Channel_B);
            UnhookComboBox(cmb_n_Channel_B);
        }

        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUI();
        }

        #endregion

        #endregion

        #region Dispose Methods

        /// <summary>
        /// Disposing components also disposes toolTip1, which was created inside that container.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Form Designer Code

		/// <summary>
		/// Position, size and text come from the resource file through ApplyResources.
		/// AutoScaleMode is None, so PositionLabels works in unscaled pixels.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eAxleMM_UserControl));
            this.lbl_M_A = new System.Windows.Forms.Label();
            this.lbl_n_A = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbl_n_B = new System.Windows.Forms.Label();
            this.lbl_M_B = new System.Windows.Forms.Label();
            this.cmb_n_Channel_B = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_M_Channel_B = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_n_Channel_A = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.cmb_M_Channel_A = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.SuspendLayout();
            // 
            // lbl_M_A
            // 
            resources.ApplyResources(this.lbl_M_A, "lbl_M_A");
            this.lbl_M_A.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_M_A.Name = "lbl_M_A";
            // 
            // lbl_n_A
            // 
            resources.ApplyResources(this.lbl_n_A, "lbl_n_A");
            this.lbl_n_A.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_n_A.Name = "lbl_n_A";
            // 
            // lbl_n_B
            // 
            resources.ApplyResources(this.lbl_n_B, "lbl_n_B");
            this.lbl_n_B.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_n_B.Name = "lbl_n_B";
            // 
            // lbl_M_B
            // 
            resources.ApplyResources(this.lbl_M_B, "lbl_M_B");
            this.lbl_M_B.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_M_B.Name = "lbl_M_B";
            // 
            // cmb_n_Channel_B
            // 
            resources.ApplyResources(this.cmb_n_Channel_B, "cmb_n_Channel_B");
            this.cmb_n_Channel_B.Name = "cmb_n_Channel_B";
            // 
            // cmb_M_Channel_B
            // 
            resources.ApplyResources(this.cmb_M_Channel_B, "cmb_M_Channel_B");
            this.cmb_M_Channel_B.Name = "cmb_M_Channel_B";
            // 
            // cmb_n_Channel_A
            // 
            resources.ApplyResources(this.cmb_n_Channel_A, "cmb_n_Channel_A");
            this.cmb_n_Channel_A.Name = "cmb_n_Channel_A";
            // 
            // cmb_M_Channel_A
            // 
            resources.ApplyResources(this.cmb_M_Channel_A, "cmb_M_Channel_A");
            this.cmb_M_Channel_A.Name = "cmb_M_Channel_A";
            // 
            // eAxleMM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cmb_n_Channel_B);
            this.Controls.Add(this.lbl_n_B);
            this.Controls.Add(this.cmb_M_Channel_B);
            this.Controls.Add(this.lbl_M_B);
            this.Controls.Add(this.cmb_n_Channel_A);
            this.Controls.Add(this.lbl_n_A);
            this.Controls.Add(this.cmb_M_Channel_A);
            this.Controls.Add(this.lbl_M_A);
            this.Name = "eAxleMM_UserControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
        #endregion

        #region Private Fields

        private IContainer components;
        private ToolTip toolTip1;
        private Label lbl_M_A;
        private Label lbl_n_A;
        private ComboBox_AutoDropDownWidth cmb_M_Channel_A;
        private ComboBox_AutoDropDownWidth cmb_n_Channel_A;
        private Label lbl_n_B;
        private Label lbl_M_B;
        private ComboBox_AutoDropDownWidth cmb_n_Channel_B;
        private ComboBox_AutoDropDownWidth cmb_M_Channel_B;

        #endregion
    }
}
