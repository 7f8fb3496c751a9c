/*
 * Fills the band between two other gripper series in a translucent colour on a bitmap back buffer.
 * The series holds no grippers of its own. It reads points from the function providers of both
 * referenced series and draws one vertical line per point pair. When either function is missing or
 * the point counts differ, it fills the rectangle that bounds the grippers of both series instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Серия, которая соединяет две серии, залитая полупрозрачным цветом
	/// </summary>
	public class FillGripperSerie : GripperSerie
	{
		/// <summary>
		/// Either referenced series may be null. GetBounds then skips it, and GetFunction returns
		/// null for it, which forces the rectangle fallback.
		/// </summary>
		private GripperSerie serie1;
		private GripperSerie serie2;

		public Color? fillColor;
		private double fillOpasity = DefaultFillOpasity;

		public FillGripperSerie(string name, GripperSerie serie1, GripperSerie serie2, double fillOpasity)
			: base(name, GripperCollection.Empty) {
			this.serie1 = serie1;
			this.serie2 = serie2;
			this.FillOpasity = fillOpasity;
		}

		public FillGripperSerie(string name, GripperSerie serie1, GripperSerie serie2)
			: this(name, serie1, serie2, DefaultFillOpasity) {
		}

		public static double DefaultFillOpasity {
			get { return 0.4; }
		}

		/// <summary>
		/// Clamped to 0..1, so 1.5 is stored as 1 and -0.2 as 0. The constructor assigns through
		/// this property, so the clamp applies there too.
		/// </summary>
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

		public Color? FillColor {
			get { return fillColor; }
			set {
				if( value == fillColor )
					return;
				fillColor = value;
			}
		}

		/// <summary>
		/// Collects the grippers of both series into one list and passes it to the list-based
		/// GetBounds overload.
		/// </summary>
		public virtual PixelRect GetBounds(PixelSize size) {
			List<IGripper> list = new List<IGripper>();
			if( serie1 != null )
				list.AddRange(serie1);
			if( serie2 != null )
				list.AddRange(serie2);
			return GetBounds(list, size);
		}

		internal override void RenderBackground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping) {
			if( IsVisible == false )
				return;
			if( source == null )
				return;

			IntPtr buffer = source.BackBuffer;
			int bufferStride = source.BackBufferStride;

			// Both packed colours share the same RGB and differ only in the top byte: Opasity sets
			// it for the first and FillOpasity for the second, e.g. 0.4 * 255 = 102.
			Color color = FillColor.HasValue ? FillColor.Value : defaultColor;
			byte alpha = Convert.ToByte(Opasity * 255);
			uint bgColor = (ColorManager.GetIntColor(color)) | ((uint)alpha << 24);
			alpha = Convert.ToByte(FillOpasity * 255);
			uint fillColor = (ColorManager.GetIntColor(color)) | ((uint)alpha << 24);

			IList<Point> f = GetFunction(serie1, pixelSize, graph);
			if( f != null && f.Count > 0 ) {
				IList<Point> f2 = GetFunction(serie2, pixelSize, graph);
				// Points are paired by index, so both functions must have equal length. Each pair
				// gives one column from the smaller y index to the larger after the swap, drawn
				// only when x and both y indices fall inside the bitmap.
				if( f2 != null && f2.Count == f.Count ) {
					for( int i = 0; i < f.Count; i++ ) {
						Point p = f[i];
						Point p2 = f2[i];
						int x = Normalize.ToIndex(p.X, pixelSize.Width, RoundingDirection.Floor, false, -1);
						if( x >= 0 ) {
							int y1 = Normalize.ToIndex(p.Y, pixelSize.Height, RoundingDirection.Floor, true, 0);
							int y2 = Normalize.ToIndex(p2.Y, pixelSize.Height, RoundingDirection.Floor, true, 0);
							if( y2 < y1 )
								Normalize.Swap<int>(ref y1, ref y2);

							if( x >= 0 && x <= pixelSize.Width - 1 &&
							   y1 >= 0 && y1 <= pixelSize.Height - 1 &&
							   y2 >= 0 && y2 <= pixelSize.Height - 1 ) {
								Unsafe.VerticalLine(buffer, bufferStride, y1, y2, x, fillColor);
							}

						}

					}
					// Returning here keeps the rectangle fallback below from drawing over the
					// band.
					return;
				}
			}

			PixelRect rect = GetBounds(pixelSize);
			if( rect.IsEmpty == false ) {
				Unsafe.FillRect(buffer, bufferStride, rect, bgColor, fillColor);
			}

		}

		private static IList<Point> GetFunction(GripperSerie serie, PixelSize size, Graph graph) {
			if( serie == null )
				return null;
			if( serie.FunctionProvider == null )
				return null;
			return serie.FunctionProvider.GetFunction(serie, size, graph);
		}
	}
}
