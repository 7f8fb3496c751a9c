/*
 * Draws a numeric reading with its units and a three-square status indicator on a BaseMeter
 * surface. Setting MeterValue or Decimals formats the text, sorts the value against four
 * thresholds into OK, Warning or Alarm, refits the value font to the control size and repaints.
 * The units font is rebuilt at half the value font's size each time the value font is refitted, so
 * both change together on resize and on new values. OnPaint reads only the cached text, fonts and
 * status, so a setter must run before the next paint for new data to show.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Perception.Core.Conversion;
using Perception.Common.Helpers;

namespace Perception.Sheets.Diagnostics.Status
{
	public class NumericalMeter : BaseMeter
	{
		#region Member Variables

		#region Global Members

		/// <summary>
		/// Guards CleanUp so the fonts are disposed once even if Dispose runs more than once.
		/// </summary>
		private bool m_bDisposed = false;
		private double m_dMeterValue = 66.7;
	    /// <summary>
	    /// Cached text that both font fitting and painting use; it starts in step with
	    /// m_dMeterValue and its DefaultValue.
	    /// </summary>
	    private string m_strMeterValue = "66.7";
		private string m_strLabel = "°C";
		private Font m_LabelFont = null;
		private int m_nDecimals = 1;
		/// <summary>
		/// With these defaults the bands rise from -5 through 0 and 75 to 85; DoLevelChecking tests
		/// them from the top down.
		/// </summary>
		private double m_dLevelAlarmHigh = 85.0;
		private double m_dLevelOKHigh = 75.0;
		private double m_dLevelAlarmLow = -5.0;
		private double m_dLevelOkLow = 0.0;
		private int m_nStatusTop = 56;
		private LevelStatus m_LevelStatus = LevelStatus.OK;
		#endregion

		#endregion

		#region Constructor(s)

		public NumericalMeter()
			: base()
		{
			PreInit();
			InitializeComponent();
			PostInit();
		}

		/// <summary>
		/// Joins the given container before initialising, so the container disposes the meter along
		/// with its other components.
		/// </summary>
		public NumericalMeter(
			IContainer container )
			: base()
		{
			container.Add( this );

			PreInit();
			InitializeComponent();
			PostInit();
		}

		#endregion

		#region Initialization

		private void PreInit()
		{
		}

		private void PostInit()
		{
			// Needs a value font from the base; with none yet, fitting returns early and the units
			// font stays null.
			ResizeValueFont();
		}

		/// <summary>
		/// Disposes the old units font first so no GDI font is left behind, then copies the value
		/// font's name, style, unit and character set at half its size, e.g. a 40-point value font
		/// gives a 20-point units label.
		/// </summary>
		private void SetUnitsLabelFontsize()
		{
			if( m_LabelFont != null )
			{
				m_LabelFont.Dispose();
				m_LabelFont = null;
			}

			float fSize = (float)(m_ValueFont.Size * 0.5);

			m_LabelFont = new Font(
				m_ValueFont.Name,
				fSize,
				m_ValueFont.Style,
				m_ValueFont.Unit,
				m_ValueFont.GdiCharSet,
				m_ValueFont.GdiVerticalFont );
		}
		#endregion

		#region Events
		#endregion

		#region Properties

		[Browsable( true )]
		[Category( "Appearance Extended" )]
		[Description( "The meter value" )]
		[DefaultValue( 66.7 )]
		public double MeterValue
		{
			get { return m_dMeterValue; }
			set
			{
				// Order matters: the text is formatted and the level rechecked before the font is
				// fitted to that text, and only then is the control repainted.
				m_dMeterValue = value;
				DoubleMeterValue2String();
				ResizeValueFont();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Builds a custom format with one '0' per decimal: Decimals 2 gives "0.00", so 66.7
		/// becomes "66.70", and Decimals 0 gives "0", so it becomes "67". On any exception the
		/// failure is reported and the text becomes the invalid-value marker.
		/// </summary>
		private void DoubleMeterValue2String()
		{
			try
			{
                if (m_nDecimals == 0)
                {
                    m_strMeterValue = m_dMeterValue.ToString("0");                
                }
                else
                {
                    string strFormat = "0.";
                    for (int i = 0; i < m_nDecimals; i++)
                    {
                        strFormat += "0";
                    }
                    m_strMeterValue = m_dMeterValue.ToString(strFormat);
                }
				// This is the only place the level status is recomputed, so it always follows the
				// latest formatted value.
				DoLevelChecking();
			}
			catch( Exception e )
			{
				Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
				m_strMeterValue = FloatingPoint.InvalidValue;
			}
		}

		[Browsable( true )]
		[Category( "Appearance Extended" )]
		[Description( "The number of decimals" )]
		[DefaultValue( 1 )]
		public int Decimals
		{
			get { return m_nDecimals; }
			set
			{
				// A different number of decimals changes the text width, so the font is refitted
				// just as for a new value.
				m_nDecimals = value;
				DoubleMeterValue2String();
				ResizeValueFont();
				this.Invalidate();
			}
		}

		[Browsable( true )]
		[Category( "Appearance Extended" )]
		[Description( "The units" )]
		[DefaultValue( "°C" )]
		public string Units
		{
			get { return m_strLabel; }
			set
			{
				// Only a repaint follows: the units font is derived from the value font, not from
				// this text.
				m_strLabel = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// The first matching test wins. With the defaults, 90 is Alarm, 80 is Warning (at least 75
		/// but below 85), 50 is OK, -3 is Warning (below 0 but at least -5) and -10 is Alarm. NaN
		/// fails every comparison and falls through to Alarm.
		/// </summary>
		private void DoLevelChecking()
		{
			if( m_dMeterValue >= m_dLevelAlarmHigh )
			{
				m_LevelStatus = LevelStatus.Alarm;
			}
			else if( m_dMeterValue >= m_dLevelOKHigh )
			{
				m_LevelStatus = LevelStatus.Warning;
			}
            else if (m_dMeterValue < m_dLevelOKHigh && m_dMeterValue >= m_dLevelOkLow)
			{
				m_LevelStatus = LevelStatus.OK;
			}
            else if (m_dMeterValue < m_dLevelOkLow && m_dMeterValue >= m_dLevelAlarmLow)
			{
				m_LevelStatus = LevelStatus.Warning;
			}
			else
			{
				m_LevelStatus = LevelStatus.Alarm;
			}
		}

		[Category( "Levels" )]
		[Description( "High OK level" )]
		[DefaultValue( 75 )]
		public double LevelOKHigh
		{
			get { return m_dLevelOKHigh; }
			set
			{
				// The threshold setters only repaint; the stored status changes on the next
				// MeterValue or Decimals assignment.
				m_dLevelOKHigh = value;
				this.Invalidate();
			}
		}

		[Category( "Levels" )]
		[Description( "High Alarm level" )]
		[DefaultValue( 85 )]
		public double LevelAlarmHigh
		{
			get { return m_dLevelAlarmHigh; }
			set
			{
				m_dLevelAlarmHigh = value;
				this.Invalidate();
			}
		}

		[Category( "Levels" )]
		[Description( "Low Alarm level" )]
		[DefaultValue( -5 )]
		public double LevelAlarmLow
		{
			get { return m_dLevelAlarmLow; }
			set
			{
				m_dLevelAlarmLow = value;
				this.Invalidate();
			}
		}

		[Category( "Levels" )]
		[Description( "Low OK level" )]
		[DefaultValue( 0 )]
		public double LevelOKLow
		{
			get { return m_dLevelOkLow; }
			set
			{
				m_dLevelOkLow = value;
				this.Invalidate();
			}
		}
		#endregion

		#region Protected Members

		protected override void OnResize(
			EventArgs eventargs )
		{
			base.OnResize( eventargs );

			// The fonts are refitted to the new size before invalidating, so the repaint draws
			// with them.
			ResizeValueFont();
			this.Invalidate();
		}

		/// <summary>
		/// Example: a height of 200 with dark bands of 20 each gives nHeight 160 and
		/// nAvailableHeight 160 * 94 / 131 = 114 in integer arithmetic. The text box is then 90% of
		/// the width by 102.
		/// </summary>
		protected override void ResizeValueFont()
		{
			if( m_ValueFont == null )
			{
				return;
			}

			int nHeight = this.Height - m_nDarkBlueUpperHeight - m_nDarkBlueLowereHeight;

            // 131.23067 is the max height of the units portion of the total height of 139.33331
            int nAvailableHeight = nHeight * 94 / 131;

			// Get the graphics device context
			IntPtr pHwnd = this.Handle;
			// Reading Handle creates the window handle if it does not exist yet. This Graphics is
			// used only for measuring and is disposed right after the fit.
			Graphics g = Graphics.FromHwnd( pHwnd );
			SizeF sizef;

			// Size of text box
            int nWidth = this.Width * 9 / 10;
			int nHeightText = nAvailableHeight * 9 / 10;
			Rectangle rc = new Rectangle( 0, 0, nWidth, nHeightText );

			// The fitted text is the value plus one '8', so the chosen font leaves one digit's
			// width spare; the returned font replaces m_ValueFont.
			m_ValueFont = BaseMeter.AppropriateFont(
				g,
				2,
                150,
				rc.Size,
				m_strMeterValue + "8",
				m_ValueFont,
				out sizef );

			g.Dispose();

			// Must follow the fitting, since the units font is sized from the new value font.
			SetUnitsLabelFontsize();
		}
		#endregion

		#region Private Members

		private enum LevelStatus
		{
			OK = 0,
			Warning,
			Alarm
		}

		protected override void OnPaint(
			PaintEventArgs e )
		{
			// Standard
			base.OnPaint( e );

			// Custom

			// Get the graphics object
			Graphics g = e.Graphics;

			// Get the size of the drawing area
			Rectangle rc = new Rectangle();

			rc = this.ClientRectangle;

			// Centre the value text
			SizeF sizef = g.MeasureString( "8", m_ValueFont );

            // The width of one '8' sets the scale: 2/9 of it becomes both the overlap that pulls
            // the units left and the base side of the indicator squares, e.g. a 27-pixel digit
            // gives 6.
            int nWidthChar = Convert.ToInt32(sizef.Width);
			int nHeight = Convert.ToInt32( sizef.Height );
			int nLeftStartOfUnits = nWidthChar * 2 / 9;
			// The vertical room leaves out the title panel as well as both dark bands; the value
			// is centred within what remains.
			int nHeightAvailable = rc.Height - (m_nDarkBlueUpperHeight + m_nTitlePanelHeight + m_nDarkBlueLowereHeight);

			Brush brush = new SolidBrush( ColorHelper.SELDAVIK_DARK_BLUE );

			// After selecting the font, troublesome values are sneaking in, so get y directly!!!
			int nValueTopY = m_nDarkBlueUpperHeight + m_nTitlePanelHeight;

			// Horizontal alignment
			sizef = g.MeasureString( m_strMeterValue + "88", m_ValueFont );
			// Centring uses the value plus two '8's, so the value sits about a digit left of
			// centre and leaves room for the units and squares on its right.
			int nWidthValueOnly = Convert.ToInt32( sizef.Width );

			int nValueTopX = (rc.Width - nWidthValueOnly) / 2;

			// Vertical alignment
			int nTop = (nHeightAvailable - nHeight) / 2;

			g.DrawString( m_strMeterValue, m_ValueFont, brush, nValueTopX, nValueTopY + nTop );

			// Now, the Units
			sizef = g.MeasureString( m_strMeterValue, m_ValueFont );

            nWidthChar = Convert.ToInt32(sizef.Width);    // note that the left start is for previous width setting!
			// The units start nHeight / 15 below the value's top, e.g. 3 pixels for a 45-pixel
			// line.
			nValueTopY = m_nDarkBlueUpperHeight + m_nTitlePanelHeight + nTop + nHeight / 15;
			// The units begin at the value's right edge, pulled back by the 2/9-digit overlap.
			int nLeftUnits =  nValueTopX + nWidthChar - nLeftStartOfUnits;

			g.DrawString( m_strLabel, m_LabelFont, brush, nLeftUnits, nValueTopY );

			// Show the OK level and alarm levels, by drawing little rectangles

			Pen penOutline = new Pen( ColorHelper.SELDAVIK_DARK_BLUE, 2 );
			Pen penOKLight = new Pen( BaseMeter.SELDAVIK_LIGHT_GRAY, 2 );

			// In order to make the rectangles appear big enough for small monitors
			nLeftStartOfUnits = nLeftStartOfUnits * 110 / 100;

			// The square side is the overlap grown by 10% in integer arithmetic, with a floor of 4
			// pixels: 6 stays 6 and 3 becomes 4.
			if( nLeftStartOfUnits < 4 )
			{
				nLeftStartOfUnits = 4;
			}

			nLeftUnits = nWidthChar + nValueTopX;
			// The bottom of each square sits three quarters of a text line below the value's top.
			nValueTopY = m_nDarkBlueUpperHeight + m_nTitlePanelHeight + nTop + (15 * nHeight / 20) - nLeftStartOfUnits;

			// There are always three squares of equal size, each 1.5 sides to the right of the
			// last; how many are filled shows the level.
			Rectangle rectBar = new Rectangle(
				nLeftUnits,
				nValueTopY,
				nLeftStartOfUnits,
				nLeftStartOfUnits );

			Brush brushTemp;

			switch( m_LevelStatus )
			{
				// Warning: two yellow filled squares, with the third outlined in light gray.
				case LevelStatus.Warning:
			
					brushTemp = new SolidBrush( BaseMeter.SELDAVIK_YELLOW );

					g.FillRectangle( brushTemp, rectBar );
					g.DrawRectangle( penOutline, rectBar );
					rectBar.Offset( (3 * nLeftStartOfUnits) / 2, 0 );
					g.FillRectangle( brushTemp, rectBar );
					g.DrawRectangle( penOutline, rectBar );
					rectBar.Offset( (3 * nLeftStartOfUnits) / 2, 0 );
					g.DrawRectangle( penOKLight, rectBar );

					break;

				// Alarm: all three squares are filled red.
				case LevelStatus.Alarm:

					brushTemp = new SolidBrush( BaseMeter.SELDAVIK_RED );

					g.FillRectangle( brushTemp, rectBar );
					g.DrawRectangle( penOutline, rectBar );
					rectBar.Offset( (3 * nLeftStartOfUnits) / 2, 0 );
					g.FillRectangle( brushTemp, rectBar );
					g.DrawRectangle( penOutline, rectBar );
					rectBar.Offset( (3 * nLeftStartOfUnits) / 2, 0 );
					g.FillRectangle( brushTemp, rectBar );
					g.DrawRectangle( penOutline, rectBar );

					break;

				// OK: one green square and two light-gray outlines.
				default:

					brushTemp = new SolidBrush( BaseMeter.SELDAVIK_GREEN );

					g.FillRectangle( brushTemp, rectBar );
					g.DrawRectangle( penOutline, rectBar );
					rectBar.Offset( (3 * nLeftStartOfUnits) / 2, 0 );
					g.DrawRectangle( penOKLight, rectBar );
					rectBar.Offset( (3 * nLeftStartOfUnits) / 2, 0 );
					g.DrawRectangle( penOKLight, rectBar );

					break;
			}

			// Every brush and pen made in this paint is disposed here; brushTemp is assigned on
			// every path because the switch has a default.
			brushTemp.Dispose();
			brushTemp = null;

			penOutline.Dispose();
			penOutline = null;

			penOKLight.Dispose();
			penOKLight = null;

			brush.Dispose();
			brush = null;
		}

		/// <summary>
		/// Disposes the units font and the base's value font. An exception is reported rather than
		/// thrown, and the meter is still marked disposed.
		/// </summary>
		private void CleanUp()
		{
			if (m_bDisposed == true)
			{
				return;
			}
			try
			{
				if (m_LabelFont != null)
				{
					m_LabelFont.Dispose();
					m_LabelFont = null;
				}

				if( m_ValueFont != null )
				{
					m_ValueFont.Dispose();
					m_ValueFont = null;
				}
			}
			catch(Exception exp)
			{
				Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION( exp );
			}

			m_bDisposed = true;
		}
		#endregion

		#region Overrides

		protected override void Dispose(
			bool disposing )
		{
			// Runs whether or not disposing is true, so it also runs on the finaliser path.
			CleanUp();
			if( disposing && (components != null) )
				components.Dispose();
			
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer Install

		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
