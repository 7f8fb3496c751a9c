using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using Perception.DXperience;

using Perception.Common.Helpers;
using Perception.Win32;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>
    /// The Base Meter Class
    /// </summary>
    public class BaseMeter : Panel
    {
        /// <summary>
        /// Green status color
        /// </summary>
        public static Color SELDAVIK_GREEN = Color.FromArgb(106, 228, 68);
        /// <summary>
        /// Yellow status color
        /// </summary>
        public static Color SELDAVIK_YELLOW = Color.FromArgb(255, 215, 0);
        /// <summary>
        /// Red status color
        /// </summary>
        public static Color SELDAVIK_RED = Color.FromArgb(228, 44, 44);

        /// <summary>
        /// Light gray color
        /// </summary>
        public static Color SELDAVIK_LIGHT_GRAY = Color.FromArgb(180, 193, 204);
        
        /// <summary>
        /// Contians the text format on graphics.drawstring
        /// </summary>
        protected StringFormat m_sfTitleText;
        /// <summary>
        /// Contians the text format on graphics.drawstring
        /// </summary>
        protected StringFormat m_sfValueText;
        /// <summary>
        /// Contians the font of the title
        /// </summary>
        protected Font m_TitleFont;
        /// <summary>
        /// Contians the font of the value
        /// </summary>
        protected Font m_ValueFont;

        /// <summary>
        /// Describes the shape of the window
        /// </summary>
        protected int m_nDarkBlueUpperHeight = 6;
        /// <summary>
        /// Describes the shape of the window
        /// </summary>
        protected int m_nDarkBlueLowereHeight = 2; // 2 / 131 * the height of the control

        /// <summary>
        /// Recomputed on resize as 37/131 of the height between the dark bars; with the default 139
        /// height that is (139 - 6 - 2) * 37 / 131 = 37.
        /// </summary>
        protected int m_nTitlePanelHeight = 37; // 37 / 131 * the height of the control


        private bool m_bDisposed = false;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Panel Title
        /// </summary>
        private string m_strTitle = "Title";

        /// <summary>
        /// Initiates a new Base Meter instance with no parent
        /// </summary>
        public BaseMeter()
			: base()
        {
            // PreInit must run before InitializeComponent and PostInit so the fonts exist before
            // any resize handling uses them.
            PreInit();
            InitializeComponent();
            PostInit();
        }

        /// <summary>
        /// Initiates a new Base Meter instance
        /// </summary>
        /// <param name="container">
        /// Specifies the parent container
        /// </param>
        public BaseMeter(System.ComponentModel.IContainer container)
            : base()
        {
            // The control registers with the container before its own setup runs.
            container.Add(this);
            PreInit();
            InitializeComponent();
            PostInit();
        }

        private void PreInit()
        {
            // Set the height and width of control. 
            Width = 233;
            // Setting Width and Height raises OnResize, which reaches ResizeTitleFont while
            // m_TitleFont is still null and so returns early; the fonts are created just below.
            Height = 139;

            // Set Font
            m_TitleFont = new Font("Arial", 12, FontStyle.Bold);
            m_ValueFont = new Font("Arial", 54, FontStyle.Bold);

            // All painting happens in WM_PAINT and is double buffered, which avoids flicker when
            // the meter is redrawn often.
            SetStyle(ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
                true);
        }
        /// <summary>
        /// This function will be called at the end of the initiallizer functions
        /// </summary>
        private void PostInit()
        {
            // Set BackColor of control
            BackColor = ColorHelper.SELDAVIK_LIGHT_BLUE;

			// Both formats center text horizontally and vertically inside the rectangle passed to
			// DrawString.
			m_sfTitleText = new StringFormat();
			m_sfTitleText.Alignment = StringAlignment.Center;
			m_sfTitleText.LineAlignment = StringAlignment.Center;

			m_sfValueText = new StringFormat();
			m_sfValueText.Alignment = StringAlignment.Center;
			m_sfValueText.LineAlignment = StringAlignment.Center;
        }

        #region Properties
        [Browsable(true), DefaultValue(6)]
        [Category("Appearance Extended"), Description("Specifies the height of the upper dark blue line")]
        public int DarkBlueUpperHeight
        {
            get
            {
                return m_nDarkBlueUpperHeight;
            }
            set
            {
                m_nDarkBlueUpperHeight = value;
				Invalidate();
            }
        }
        [Browsable(true), DefaultValue(2)]
        [Category("Appearance Extended"), Description("Specifies the height of the lower dark blue line")]
        public int DarkBlueLowerHeight
        {
            get
            {
                return m_nDarkBlueLowereHeight;
            }
            set
            {
                m_nDarkBlueLowereHeight = value;
                this.Invalidate();
            }
        }
        [Browsable(true), DefaultValue("Title")]
        [Category("Appearance Extended"), Description("Specifies the title"), MergableProperty(false)]
        public string Title
        {
            get
            {
                return m_strTitle;
            }
            set
            {
                m_strTitle = value;
                this.Invalidate();
            }
        }
        [Browsable(true), DefaultValue("Arial")]
        [TypeConverter(typeof(FontConverter.FontNameConverter))]
        [Category("Appearance Extended"), Description("Specifies the title font name")]
        public string TitleFontName
        {
            get
            {
                return m_TitleFont.FontFamily.Name;
            }
            set
            {
                // The font is always rebuilt as Bold at the current size, and the size is then
                // refit to the banner.
                m_TitleFont = new Font(value, m_TitleFont.Size, FontStyle.Bold);
                ResizeTitleFont();
                this.Invalidate();
            }
        }

        [Browsable(true), DefaultValue("Arial")]
        [TypeConverter(typeof(FontConverter.FontNameConverter))]
        [Category("Appearance Extended"), Description("Specifies the Value font name")]
        public string ValueFontName
        {
            get
            {
                return m_ValueFont.FontFamily.Name;
            }
            set
            {
                m_ValueFont = new Font(value, m_ValueFont.Size, FontStyle.Bold);
                ResizeValueFont();
                this.Invalidate();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Overridden by derived meters that fit their value text to the control.
        /// </summary>
        protected virtual void ResizeValueFont()
        {
        }
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            if (m_TitleFont != null)
            {
                ResizeTitleFont();
            }
            else
            {
                // Before the title font exists the banner height is only kept at 5 or more.
                if (m_nTitlePanelHeight < 5)
                    m_nTitlePanelHeight = 5;
            }
        }
        /// <summary>
        /// Fits the title into 90% of the width and 80% of the banner height, with a font size
        /// between 2 and 150.
        /// </summary>
        private void ResizeTitleFont()
        {
            if (m_TitleFont == null)
            {
				return;
            }

            // Example: Height 139 with bars 6 and 2 gives 131 * 37 / 131 = 37 pixels, so the text
            // box is 37 * 8 / 10 = 29 high.
            m_nTitlePanelHeight = (Height - m_nDarkBlueUpperHeight - m_nDarkBlueLowereHeight) * 37 / 131; // 37 / 131
            // Reading Handle creates the window handle if it does not exist yet, so a measuring
            // surface is always available here.
            IntPtr ptrHandle = Handle;
            Graphics oGraphics = Graphics.FromHwnd(ptrHandle);
            SizeF LayoutSize;
            int w = (this.Width - 0) * 9 / 10;
            int h = (m_nTitlePanelHeight - 0) * 8 / 10;
            Rectangle MaxLayoutlSize = new Rectangle(0, 0, w, h);
            m_TitleFont = BaseMeter.AppropriateFont(oGraphics, 2, 150, MaxLayoutlSize.Size,
                                                    m_strTitle, m_TitleFont, out LayoutSize);
            oGraphics.Dispose();
        }

        /// <summary>
        /// Measures s once in f, scales the size by the smaller of the height and width ratios so
        /// the text fits in both directions, clamps it to [minFontSize, maxFontSize] and measures
        /// again into extent.
        /// </summary>
        public static Font AppropriateFont(Graphics g,
            float minFontSize, float maxFontSize,
            Size layoutSize, string s, Font f,
            out SizeF extent)
        {
            // Equal limits force exactly that size.
            if (maxFontSize == minFontSize)
            {
                f = new Font(f.FontFamily, minFontSize, f.Style);
            }

            extent = g.MeasureString(s, f);

            // When the range is empty or inverted no scaling is done and f is returned as it is.
            if (maxFontSize <= minFontSize)
                return f;

            // determine the height and width multipliers needed to fit our string    
            float heightRatio = layoutSize.Height / extent.Height;
            // Example: a box 200x30 and text measuring 100x20 give ratios 1.5 and 2.0, so 1.5 is
            // used and a 12 pt font becomes 18 pt.
            float widthRatio = layoutSize.Width / extent.Width;

            // whichever multiplier is larger is too big - so just adjust the old size using the smaller multiplier
            float multiplier = heightRatio < widthRatio ? heightRatio : widthRatio;
            float newSize = f.Size * multiplier;

            // if that new size is out of our acceptable range just clip it            
            if (newSize < minFontSize)
                newSize = minFontSize;
            else if (newSize > maxFontSize)
                newSize = maxFontSize;

            // create a new font with the selected size and return it
            f = new Font(f.FontFamily, newSize, f.Style);
            extent = g.MeasureString(s, f);
            return f;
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
            // The measured width is raised to at least 1.
            int nTextWidth = (int)(g.MeasureString(Text, Font).Width);
            if (nTextWidth < 1) nTextWidth = 1;

            Brush NavyBlueBrush = new SolidBrush(ColorHelper.SELDAVIK_DARK_BLUE);
            Brush LightBlueBrush = new SolidBrush(ColorHelper.SELDAVIK_LIGHT_BLUE);

            Rectangle r = new Rectangle();
            r = ClientRectangle;
            //draw Dark blue rectangle in the upper side of the control
            Rectangle DarkBlueRect = new Rectangle(0, 0, r.Width, m_nDarkBlueUpperHeight);
            g.FillRectangle(NavyBlueBrush, DarkBlueRect);

            //draw Dark blue rectangle in the lower side of the control
            DarkBlueRect = new Rectangle(0, r.Height - m_nDarkBlueLowereHeight, r.Width, m_nDarkBlueLowereHeight);
            g.FillRectangle(NavyBlueBrush, DarkBlueRect);


            // The banner sits just under the upper dark bar and spans the full control width.
            Rectangle TitleRect = new Rectangle(0, m_nDarkBlueUpperHeight, Width, m_nTitlePanelHeight);
            Rectangle TitleRectMerged;

            // draw the title container
            if ((TitleRect.Width > 2) && (TitleRect.Height > 2))
            {
				LinearGradientBrush TitlePanelBrush =
                           new LinearGradientBrush(TitleRect,
                                ColorHelper.SELDAVIK_NAVY_BLUE,
                                ColorHelper.SELDAVIK_MACHINE_BLUE,
							LinearGradientMode.Vertical);
                g.FillRectangle(TitlePanelBrush, TitleRect);
                TitlePanelBrush.Dispose();
            }


            //draw title text in the upper rectangle
            TitleRectMerged = TitleRect;
            // The title is drawn twice, first dark and shifted by one pixel, then light on top, so
            // the dark copy shows as a shadow.
            TitleRectMerged.Offset(1, 1);
            g.DrawString(m_strTitle, m_TitleFont,
                         NavyBlueBrush, TitleRectMerged, m_sfTitleText);

            g.DrawString(m_strTitle, m_TitleFont,
                         LightBlueBrush, TitleRect, m_sfTitleText);

            NavyBlueBrush.Dispose();
            LightBlueBrush.Dispose();
        }
        #endregion

        #region Dispose
        /// <summary>
        ///  Method: CleanUp()
        ///  Called by: Control::Dispose()
        /// </summary>
        private void CleanUp()
        {
            // This guard keeps a second Dispose call from disposing the title font again.
            if (m_bDisposed)
                return;

            try
            {
                if (m_TitleFont != null)
                {
                    m_TitleFont.Dispose();
                    m_TitleFont = null;
                }

            }
            catch (Exception oException)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(oException);
            }

            m_bDisposed = true;
        }
        protected override void Dispose(bool disposing)
        {
            // CleanUp runs whether or not disposing is true.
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
