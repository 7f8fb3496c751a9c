/*
 * Builds WPF FormattedText in a fixed font family and measures it for layout. Two typefaces,
 * regular and bold, are created on first request and then reused by every text this class creates.
 * The overloads of CreateFormattedText all end in the five-argument version, filling in no
 * underline and a font size from GetPreferredSize, which is 12 unless a visual supplies another
 * size. The measuring helpers read Width, Height or Baseline from the created texts, treating null
 * texts or lists as zero or empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using System.Linq;
using System.Windows;
using System.Windows.Media;



# pragma warning disable IDE1006 // Naming Styles



namespace PRIROLOR.Platform.Presentation.Contour
	{
	public static class FontFactory
		{
		//==========================================================================================
		private static Typeface normalTypeface;
		/// <summary>
		/// Together with normalTypeface, this is a lazily filled cache; once set, the same instance
		/// is handed to every caller asking for that weight.
		/// </summary>
		private static Typeface boldTypeface;

		//==========================================================================================
		public static Typeface GetTypeface()
			{
			return GetTypeface( false );
			}

		//==========================================================================================
		public static Typeface GetTypeface( bool bold )
			{
			// Only the weight differs between the two cached typefaces; style and stretch are
			// normal in both.
			if( bold )
				{
				if( boldTypeface == null )
					{
					boldTypeface = new Typeface( new FontFamily( "Segoe UI" ), FontStyles.Normal, FontWeights.Bold, FontStretches.Normal );
					}
				return boldTypeface;
				}
			else
				{
				if( normalTypeface == null )
					{
					normalTypeface = new Typeface( new FontFamily( "Segoe UI" ), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal );
					}
				return normalTypeface;
				}
			}


		//==========================================================================================
		public static FormattedText CreateFormattedText( string text, bool bold, bool underline, double emSize, Brush foreground )
			{
			// Null or empty text yields null rather than an empty FormattedText, so callers must
			// check the result before reading its size.
			if( String.IsNullOrEmpty( text ) )
				{
				return null;
				}
			var result = new FormattedText( text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, GetTypeface( bold ), emSize, foreground );

			if( underline )
				{
				// The underline pen uses the text's own brush, its thickness follows the font's
				// recommendation, and its offset is zero pixels from the font's underline
				// position.
				TextDecorationCollection myTextDecorationCollection = new TextDecorationCollection
					{
					new TextDecoration
						{
						Location = TextDecorationLocation.Underline,
						Pen = new Pen( foreground, 1 ),
						PenOffset = 0,
						PenThicknessUnit = TextDecorationUnit.FontRecommended,
						PenOffsetUnit = TextDecorationUnit.Pixel
						}
					};
				result.SetTextDecorations( myTextDecorationCollection );
				}

			return result;
			}


		//==========================================================================================
		public static FormattedText CreateFormattedText( string text, bool bold, bool underline, Brush foreground )
			{
			// The parameterless GetPreferredSize passes a null visual, so texts built through this
			// overload are always 12 units in size.
			double emSize = GetPreferredSize();
			return CreateFormattedText( text, bold, underline, emSize, foreground );
			}
		//==========================================================================================
		public static FormattedText CreateFormattedText( string text, bool bold, double emSize, Brush foreground )
			{
			return CreateFormattedText( text, bold, false, emSize, foreground );
			}
		//==========================================================================================
		public static FormattedText CreateFormattedText( string text, bool bold, Brush foreground )
			{
			return CreateFormattedText( text, bold, false, foreground );
			}
		//==========================================================================================
		public static FormattedText CreateFormattedText( string text, Brush foreground )
			{
			return CreateFormattedText( text, false, false, foreground );
			}

		//==========================================================================================
		public static FormattedText CreateFormattedText( string text, bool bold, Visual visual, Brush foreground )
			{
			// The size comes from the visual when one is given; this path never underlines.
			double emSize = GetPreferredSize( visual );
			return CreateFormattedText( text, bold, emSize, foreground );
			}

		//==========================================================================================
		public static double GetPreferredSize( Visual visual )
			{
			// The default of 12 is returned for a null visual and also when the pixel size from
			// Screen is empty; otherwise the returned height becomes the font size.
			const double defaultSize = 12;
			double result = defaultSize;
			if( visual == null )
				{
				return result;
				}

			var pixelSize = Screen.GetPixelSizeOrEmpty( 1.0, defaultSize, visual );
			if( pixelSize.IsEmpty )
				{
				return result;
				}
			result = pixelSize.Height;
			return result;
			}


		//==========================================================================================
		public static double GetPreferredSize()
			{
			return GetPreferredSize( null );
			}

		//==========================================================================================
		public static double GetFormattedTextWidth( FormattedText text )
			{
			if( text == null )
				{
				return 0;
				}
			return text.Width;
			}
		//==========================================================================================
		public static double GetMaxFormattedTextHeight( IEnumerable<FormattedText> texts )
			{
			// The result is the largest Baseline, the distance from the top of a text to its first
			// baseline, not its full Height; null entries are skipped and an empty or null list
			// gives 0.
			if( texts == null || texts.Any() == false )
				{
				return 0;
				}

			double result = 0;
			foreach( var text in texts )
				{
				if( text != null && text.Baseline > result )
					{
					result = text.Baseline;
					}
				}

			return result;
			}
		//==========================================================================================
		public static double GetMaxFormattedTextWidth( IEnumerable<FormattedText> texts )
			{
			if( texts == null || texts.Any() == false )
				{
				return 0;
				}

			double result = 0;
			foreach( var text in texts )
				{
				// Null entries count as width 0 through GetFormattedTextWidth.
				double width = GetFormattedTextWidth( text );
				if( width > result )
					{
					result = width;
					}
				}
			return result;
			}
		//==========================================================================================
		public static Size GetFormattedTextSize( IEnumerable<FormattedText> textLines )
			{
			// Widths are maxed and heights summed, as for lines stacked vertically: widths 30 and
			// 50 with heights 16 and 16 give a Size of 50 by 32.
			if( textLines == null || textLines.Any() == false )
				{
				return Size.Empty;
				}

			double maxWidth = 0;
			double height = 0;
			foreach( var textLine in textLines )
				{
				if( textLine.Width > maxWidth )
					{
					maxWidth = textLine.Width;
					}
				height += textLine.Height;
				}

			return new Size( maxWidth, height );
			}
		//==========================================================================================
		public static double GetFormattedTextHeight( FormattedText text )
			{
			if( text == null )
				{
				return 0;
				}
			return text.Height;
			}

		//==========================================================================================
		public static double GetTextHeight( string text, double maxWidth, double leftMargin, bool isBold )
			{
			if( String.IsNullOrEmpty( text ) )
				{
				return double.NaN;
				}
			// The wrap width is the space left after the margin: maxWidth 100 with leftMargin 20
			// wraps at 80. An infinite maxWidth leaves an infinite difference, and a NaN maxWidth
			// gives NaN, which fails the <= 0 test, so both pass this check.
			double maxTextWidth = maxWidth - leftMargin;
			if( maxTextWidth <= 0 )
				{
				return double.NaN;
				}

			var formattedText = CreateFormattedText( text, isBold, (Brush)null );
			// For NaN or infinite maxWidth no wrap width is set, so the height is that of the text
			// without wrapping.
			if( double.IsNaN( maxWidth ) == false && double.IsInfinity( maxWidth ) == false )
				{
				formattedText.MaxTextWidth = maxTextWidth;
				}

			return formattedText.Height;
			}

		//==========================================================================================
		public static double GetTextHeight()
			{
			// The sample mixes a digit with letters that descend below the baseline, so the
			// measured height covers a full line at the default size.
			string sampleText = "8gq";
			var formattedText = CreateFormattedText( sampleText, null );
			return formattedText.Height;
			}
		}
	}
