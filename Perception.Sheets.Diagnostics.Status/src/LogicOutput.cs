using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.Common.Helpers;
using Perception.Win32;

namespace Perception.Sheets.Diagnostics.Status
{
	/// <summary>
	/// Control for displaying logic outputs, so output with can be "True" or "False"
	/// Or you can use it as 2 state output with any text as you wish.
	/// </summary>
	public class LogicOutput : BaseMeter
	{
		// Show OK or not
		private bool m_bOKStatus = true;
		// OK Text
		private string m_strOK = "OK";
		// Not OK Text
		private string m_strNotOK = "Failed";
		// Longest text to layout
        private string m_strLongestText = "Failed";
		/// <summary>
		/// Used only as an offset in a value computed during painting.
		/// </summary>
		private int m_nStatusTop = 56;

		/// <summary>
		/// Tells OnPaint which text is the wider one; the narrower text is shifted right by
		/// m_nTxtOffset to stay centered under the layout of the wider one.
		/// </summary>
		private bool m_bNotOKisLongest = true;

        private int m_nTxtOffset = 0;
		private bool m_bDisposed = false;
        private System.ComponentModel.IContainer components;

		#region Properties
		/// <summary>
		/// True or False to display in meter
		/// </summary>
		[Browsable(true), DefaultValue(true)]
		[Category("Appearance Extended"), Description("True or False")]
		public bool OKStatus
		{
			get
			{
				return m_bOKStatus;
			}
			set
			{
				m_bOKStatus = value;
				Invalidate();
			}
		}
		/// <summary>
		/// ok text to display on screen
		/// </summary>
		[Browsable(true), DefaultValue("OK")]
		[Category("Appearance Extended"), Description("Shown text when OKStatus is true")]
		public string OK_Text
		{
			get
			{
				return m_strOK;
			}
			set
			{
				m_strOK = value;
				SetStatusText();
				Invalidate();
			}
		}
		/// <summary>
		/// not ok text to display on screen
		/// </summary>
		[Browsable(true), DefaultValue("Failed")]
		[Category("Appearance Extended"), Description("Shown text when OKStatus is false")]
		public string NotOK_Text
		{
			get
			{
				return m_strNotOK;
			}
			set
			{
				m_strNotOK = value;
				SetStatusText();
				Invalidate();
			}
		}
		/// <summary>
		/// Layout Status Text
		/// </summary>
		private void SetStatusText()
		{
			// Measures both texts in the current value font to decide which is wider; on equal
			// widths the not-OK text counts as the longest.
			IntPtr ptrHandle = Handle;
			Graphics oGraphics = Graphics.FromHwnd(ptrHandle);
			SizeF oSize1 = oGraphics.MeasureString(m_strOK, m_ValueFont);
			int nOKwidth = System.Convert.ToInt32(oSize1.Width);
			SizeF oSize2 = oGraphics.MeasureString(m_strNotOK, m_ValueFont);
			int nNotOKwidth = System.Convert.ToInt32(oSize2.Width);

			if (nOKwidth > nNotOKwidth)
			{
				m_strLongestText = m_strOK;
				m_bNotOKisLongest = false;
			}
			else
			{
				m_strLongestText = m_strNotOK;
				m_bNotOKisLongest = true;
			}
			oGraphics.Dispose();
			// Refits the value font to the new longest text.
			ResizeValueFont();

		}

		#endregion


		#region Methods
		/// <summary>
		/// Constructor with no parent
		/// </summary>
		public LogicOutput()
			: base()
		{
			PreInit();
			InitializeComponent();
			PostInit();
		}
		/// <summary>
		/// Constructor with specific parent and the layout will be adjusted inside it
		/// </summary>
		/// <param name="container">
		/// Specifies the parent container for layout
		/// </param>
		public LogicOutput(System.ComponentModel.IContainer container)
			: base()
		{
			container.Add(this);
			PreInit();
			InitializeComponent();
			PostInit();
		}
		/// <summary>
		/// This function will be called at the beginning of the initiallizer functions
		/// </summary>
		private void PreInit()
		{
		}
		/// <summary>
		/// This function will be called at the end of the initiallizer functions
		/// </summary>
		private void PostInit()
		{
			// Fits the value font once the base constructor has set the default size.
			ResizeValueFont();
		}
		/// <summary>
		/// Resize Logic Output and relocate the objects inside it
		/// </summary>
		/// <param name="eventargs"></param>
		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			// The value font is refit on every resize before the repaint.
			ResizeValueFont();

			Invalidate();
		}


        /// <summary>
        /// Fits the longest status text plus one "8" into 90% of the width and 90% of the status
        /// area, which is 94/131 of the height between the dark bars.
        /// </summary>
        protected override void ResizeValueFont()
        {
			if (m_ValueFont == null)
			{
				return;
			}
			// Example: Height 139 with bars 6 and 2 gives 131 * 94 / 131 = 94, so h = 94 * 9 / 10
			// = 84.
			int nNormalStatusPanelHeight = (Height - m_nDarkBlueUpperHeight - m_nDarkBlueLowereHeight) * 94 / 131;
			
			IntPtr ptrHandle = Handle;
			Graphics oGraphics = Graphics.FromHwnd(ptrHandle);


			SizeF LayoutSize;
			int w = (Width - 0) * 9 / 10;
			int h = (nNormalStatusPanelHeight - 0) * 9 / 10;
			Rectangle MaxLayoutlSize = new Rectangle(0, 0, w, h);
			// The extra "8" keeps room beside the text for the lamps drawn after it.
			m_ValueFont = BaseMeter.AppropriateFont(oGraphics, 2, 150, MaxLayoutlSize.Size,
													m_strLongestText + "8", m_ValueFont, out LayoutSize);

			SizeF oSize1 = oGraphics.MeasureString(m_strOK, m_ValueFont);
			int nOKwidth = System.Convert.ToInt32(oSize1.Width);
			SizeF oSize2 = oGraphics.MeasureString(m_strNotOK, m_ValueFont);
			int nNotOKwidth = System.Convert.ToInt32(oSize2.Width);

			// Half the width difference between the two texts, in pixels; OnPaint adds it to the
			// left edge of the narrower text to center it.
			m_nTxtOffset = System.Math.Abs( (nOKwidth - nNotOKwidth) / 2);

			// The longest text is decided again with the new font, because the relative widths can
			// change after scaling.
			if (nOKwidth > nNotOKwidth)
			{
				m_strLongestText = m_strOK;
				m_bNotOKisLongest = false;
			}
			else
			{
				m_strLongestText = m_strNotOK;
				m_bNotOKisLongest = true;
			}
			oGraphics.Dispose();

        }
		/// <summary>
		/// Paints the Control
		/// </summary>
		/// <param name="e">
		/// Specifies the graphics object to be used on using graphics class methods
		/// </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;
			Rectangle r = new Rectangle();
			r = ClientRectangle;

			// Layout Paint
			SizeF oSize = g.MeasureString("8", m_ValueFont);
			int nCharacterWidth = System.Convert.ToInt32(oSize.Width);
			int nCharacterHeight = System.Convert.ToInt32(oSize.Height);

            // The lamp size comes from the width of one "8", so the lamps scale with the value
            // font.
            int LedRadius = nCharacterWidth * 2 / 9;
			int nLampCenterLeftPos = ( (int)(r.Width - 4.5 * LedRadius) );
			int nLampHeightPos = r.Height - (m_nDarkBlueUpperHeight + m_nTitlePanelHeight + m_nDarkBlueLowereHeight);

			Rectangle DarkPanelRect = new Rectangle(0, m_nDarkBlueUpperHeight + m_nTitlePanelHeight, nLampCenterLeftPos, nLampHeightPos);
			Brush NavyBlueBrush = new SolidBrush(ColorHelper.SELDAVIK_DARK_BLUE);

            int nHeightPos = m_nDarkBlueUpperHeight + m_nTitlePanelHeight;

			// Draw out status
			oSize = g.MeasureString(m_strLongestText + "8", m_ValueFont);
			int nStatusTxtWidth = System.Convert.ToInt32(oSize.Width);

            // The longest text plus "8" is centered horizontally; the status text starts at that
            // left edge.
            int nStatusLeftPos = (r.Width - nStatusTxtWidth) / 2;
            // Vertical offset that centers one text line in the area below the banner.
            int nPanelCenterPos = (nLampHeightPos - nCharacterHeight) / 2;

            if (m_bOKStatus)
            {
                if (m_bNotOKisLongest == true)
                {
					g.DrawString(m_strOK, m_ValueFont, NavyBlueBrush, nStatusLeftPos + this.m_nTxtOffset, nHeightPos + nPanelCenterPos);
                }
                else
                {
					g.DrawString(m_strOK, m_ValueFont, NavyBlueBrush, nStatusLeftPos, nHeightPos + nPanelCenterPos);
                }
            }
            else
            {
                if (m_bNotOKisLongest == true)
                {
					g.DrawString(m_strNotOK, m_ValueFont, NavyBlueBrush, nStatusLeftPos, nHeightPos + nPanelCenterPos);
                }
                else
                {
					g.DrawString(m_strNotOK, m_ValueFont, NavyBlueBrush, nStatusLeftPos + this.m_nTxtOffset, nHeightPos + nPanelCenterPos);
                }
            }

            // count the left height position of the LED
            oSize = g.MeasureString(m_strLongestText, m_ValueFont);
            nCharacterWidth = System.Convert.ToInt32(oSize.Width);

            nHeightPos = m_nDarkBlueUpperHeight + m_nTitlePanelHeight + nPanelCenterPos + nCharacterHeight / 15;
            Pen oRectPen = new Pen(ColorHelper.SELDAVIK_DARK_BLUE, 2);
            Pen oShadowPen = new Pen(SELDAVIK_LIGHT_GRAY, 2);
			int nNormalTextHeight = (m_nDarkBlueUpperHeight + m_nTitlePanelHeight + (DarkPanelRect.Height - nCharacterHeight) / 2) + nCharacterHeight * 3 / 4;
            int nStatusTopHeight = m_nDarkBlueUpperHeight + m_nTitlePanelHeight + m_nStatusTop;

            // The lamp is enlarged by 10% and kept at least 4 pixels wide.
            LedRadius = LedRadius * 110 / 100;
            if (LedRadius < 4) LedRadius = 4;

            // The first lamp starts right after the longest text, in the space the extra "8" kept
            // free.
            int nLampLeftPos = nCharacterWidth + nStatusLeftPos;
			// The lamp's bottom edge sits three quarters of a text line down, so the lamps line up
			// with the text.
			nHeightPos = m_nDarkBlueUpperHeight + m_nTitlePanelHeight + nPanelCenterPos + (nCharacterHeight * 15 / 20) - LedRadius;
            Rectangle LampRect = new Rectangle(nLampLeftPos, nHeightPos, LedRadius, LedRadius);
            Brush LampBrush;
            if (m_bOKStatus)
            {
                LampBrush = new SolidBrush(SELDAVIK_GREEN);
                g.FillRectangle(LampBrush, LampRect);
                g.DrawRectangle(oRectPen, LampRect);

                // The second lamp starts 1.5 lamp widths to the right; when OK it is only an empty
                // gray outline, when failed both lamps are filled red.
                LampRect.Offset((3 * LedRadius) / 2, 0);
				g.DrawRectangle(oShadowPen, LampRect);
            }
            else
            {
                LampBrush = new SolidBrush(SELDAVIK_RED);
                g.FillRectangle(LampBrush, LampRect);
                g.DrawRectangle(oRectPen, LampRect);

                LampRect.Offset((3 * LedRadius) / 2, 0);
                g.FillRectangle(LampBrush, LampRect);
                g.DrawRectangle(oRectPen, LampRect);
            }

            LampBrush.Dispose(); LampBrush = null;
            oRectPen.Dispose(); oRectPen = null;
            oShadowPen.Dispose(); oShadowPen = null;
            NavyBlueBrush.Dispose(); NavyBlueBrush = null;
        }
        #endregion



        #region AutoTerm
        /// <summary>
        ///  Method: CleanUp()
        ///  Called by: Control::Dispose()
        /// </summary>
        private void CleanUp()
        {
			if (m_bDisposed)
				return;

			m_bDisposed = true;
        }
        protected override void Dispose(bool disposing)
        {
            CleanUp();

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
	}
}
