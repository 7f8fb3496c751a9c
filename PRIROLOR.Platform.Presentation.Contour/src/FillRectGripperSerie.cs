/*
 * Draws one rectangle given in logical 0..1 coordinates onto a bitmap back buffer, using a border
 * colour whose alpha comes from Opasity and a fill colour whose alpha comes from FillOpasity.
 * GetBounds converts the logical rectangle to pixels. RenderBackground then chooses how to draw it
 * from the pixel width: one or two vertical lines for very narrow rectangles, otherwise a FillRect
 * call whose open-edge flags come from the virtual GetOpenTop and GetOpenBottom.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Серия, которая из двух грипперов рисует прямоугольник и копирует внутрь цвет
	/// </summary>
	public class FillRectGripperSerie : GripperSerie
	{
		private LogicalRect fillRect= LogicalRect.Empty ;

		private double fillOpasity = DefaultFillOpasity;
		private Color fillColor = DefaultFillColor;
		private Color borderColor = DefaultBorderColor;

		internal FillRectGripperSerie(string name, IEnumerable<IGripper> list, LogicalRect fillRect, Color fillColor, double fillOpasity, Color borderColor)
			: base(name, list) {
			this.fillRect = fillRect;
			this.FillOpasity = fillOpasity;
			this.fillColor = fillColor;
			this.borderColor = borderColor;
		}

		internal FillRectGripperSerie(string name, IEnumerable<IGripper> list, LogicalRect fillRect, double fillOpasity)
			: this(name, list, fillRect, DefaultFillColor, fillOpasity, DefaultBorderColor) {
		}

		/// <summary>
		/// Creates the series with no grippers, the AliceBlue fill and the red border.
		/// </summary>
		public FillRectGripperSerie(string name, LogicalRect fillRect, double fillOpasity)
			: this(name, GripperCollection.Empty, fillRect, DefaultFillColor, fillOpasity, DefaultBorderColor) {
		}

		public static double DefaultFillOpasity {
			get { return 0.4; }
		}

		public static Color DefaultFillColor {
			get { return System.Windows.Media.Colors.AliceBlue; }
		}

		public static Color DefaultBorderColor {
			get { return System.Windows.Media.Colors.Red; }
		}


		public double FillOpasity {
			get { return fillOpasity; }
			set {
				double op = value;
				if( op > 1 )
					op = 1;
				if( op < 0 )
					op = 0;
				fillOpasity = op;
			}
		}

		public Color FillColor {
			get { return fillColor; }
			set {
				if( value == fillColor )
					return;
				fillColor = value;
			}
		}


		public Color BorderColor {
			get { return borderColor; }
			set {
				if( value == borderColor )
					return;
				borderColor = value;
			}
		}

		/// <summary>
		/// OnFillRectChanged runs only when the new value differs; the FillColor and BorderColor
		/// setters call nothing.
		/// </summary>
		public LogicalRect FillRect {
			get { return fillRect; }
			set {
				if( value == fillRect )
					return;
				fillRect = value;
				OnFillRectChanged();
			}
		}
		
		protected virtual void OnFillRectChanged() {
		}
		



		/// <summary>
		/// The empty result is returned only when both width and height are non-positive. X maps as
		/// x * (Width - 1), and y is inverted as (1 - y) * (Height - 1), truncated toward zero;
		/// with a height of 101, a Top of 0.8 gives row 20. Only the upper bounds are clamped
		/// afterwards.
		/// </summary>
		public virtual PixelRect GetBounds(PixelSize size) {
			if( fillRect.Width <= 0 && fillRect.Height <= 0 )
				return PixelRect.Empty;

			double x0, y0, x1, y1;

			x0 = Normalize.Validate(fillRect.Left);
			y0 = Normalize.Validate(fillRect.Top);
			x1 = Normalize.Validate(fillRect.Right);
			y1 = Normalize.Validate(fillRect.Bottom);
			int left = (int)(x0 * (size.Width - 1));
			int top = (int)((1 - y0) * (size.Height - 1));
			int right = (int)(x1 * (size.Width - 1));
			int bottom = (int)((1 - y1) * (size.Height - 1));

			if( left > size.Width - 1 )
				left = size.Width - 1;
			if( top > size.Height - 1 )
				top = size.Height - 1;
			if( right > size.Width - 1 )
				right = size.Width - 1;
			if( bottom > size.Height - 1 )
				bottom = size.Height - 1;
			return new PixelRect(left, top, right - left, bottom - top);
		}

		internal override void RenderBackground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping) {
			if( IsVisible == false )
				return;

			if( source == null )
				return;

			IntPtr buffer = source.BackBuffer;
			int bufferStride = source.BackBufferStride;
			byte alpha = Convert.ToByte(Opasity * 255);
			uint borderColor = (ColorManager.GetIntColor(this.BorderColor)) | ((uint)alpha << 24);
			alpha = Convert.ToByte(FillOpasity * 255);
			uint fillColor = (ColorManager.GetIntColor(this.FillColor)) | ((uint)alpha << 24);
			PixelRect rect = GetBounds(pixelSize);
			if( rect.IsEmpty )
				return;
			// A rectangle one pixel wide and taller than two rows becomes a single border line at
			// its left column. One two pixels wide becomes lines at its left and right columns.
			// Every other shape, including one-pixel-wide rectangles of height two or less, goes
			// to FillRect.
			if( rect.Width == 1 && rect.Height > 2 ) {
				Unsafe.LineTo(buffer, bufferStride, rect.Left, rect.Top, rect.Left, rect.Bottom, borderColor);
			} else if( rect.Width == 2 && rect.Height > 2 ) {
				Unsafe.LineTo(buffer, bufferStride, rect.Left, rect.Top, rect.Left, rect.Bottom, borderColor);
				Unsafe.LineTo(buffer, bufferStride, rect.Right, rect.Top, rect.Right, rect.Bottom, borderColor);
			} else {
				Unsafe.FillRect(buffer, bufferStride, rect, borderColor, fillColor, this.GetOpenTop(), this.GetOpenBottom());
			}
		}

		/// <summary>
		/// Its result is passed to FillRect together with GetOpenBottom. Both return false here and
		/// are virtual, so derived series can change them.
		/// </summary>
		internal virtual bool GetOpenTop() {
			return false;
		}

		internal virtual bool GetOpenBottom() {
			return false;
		}

	}
}
