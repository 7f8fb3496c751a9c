/*
 * Abstract base that draws the grippers as a polyline in normalized coordinates and fills the area
 * on one side of each segment, the side chosen by the subclass through GetFillDirection.
 * RenderBackground walks neighbouring gripper pairs, maps them to pixels, and picks a clipping
 * routine whenever an endpoint falls outside the bitmap. The segment stroke takes its alpha from
 * Opasity and the fill from FillOpasity, both in FillColor or the default colour.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public abstract class VerticalFillGripperSerie : GripperSerie
	{
		/// <summary>
		/// Returns null for every request; it is handed to the base constructor in place of a
		/// function provider.
		/// </summary>
		private class EmptyFunctionProvider : IGripperSerieFunctionProvider
		{
			public IList<Point> GetFunction(GripperSerie serie, PixelSize size, Graph graph)
			{
				return null;
			}
		}

		protected enum FillDirection
		{
			Up,
			Down
		}

		protected abstract FillDirection GetFillDirection();

		public Color? fillColor = null;
		private double fillOpasity = FillGripperSerie.DefaultFillOpasity;

		public VerticalFillGripperSerie(string name, IList<IGripper> list, Color fillColor, double fillOpasity) : base(name, list, new EmptyFunctionProvider())
		{
			this.fillColor = fillColor;
			this.FillOpasity = fillOpasity;
		}

		public double FillOpasity
		{
			get
			{
				return this.fillOpasity;
			}
			// Clamps to [0, 1]: 1.4 is stored as 1.0 and -0.2 as 0.0.
			set
			{
				double value2 = value;

				if (value2 > 1.0)
				{
					value2 = 1.0;
				}

				if (value2 < 0.0)
				{
					value2 = 0.0;
				}

				this.fillOpasity = value2;
			}
		}

		public Color? FillColor
		{
			get
			{
				return this.fillColor;
			}
			set
			{
				if (value == this.fillColor)
				{
					return;
				}

				this.fillColor = value;
			}
		}

		/// <summary>
		/// Copies the grippers into a list and lets the static GripperSerie.GetBounds compute their
		/// pixel bounds.
		/// </summary>
		public virtual PixelRect GetBounds(PixelSize size)
		{
			List<IGripper> list = new List<IGripper>();

			list.AddRange(this);

			return GripperSerie.GetBounds(list, size);
		}

		internal override void RenderBackground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
			if (!IsVisible)
			{
				return;
			}

			if (source == null)
			{
				return;
			}

			// At least two grippers are needed to form a segment.
			if (Count <= 1)
			{
				return;
			}

			var pBackBuffer = source.BackBuffer;

			var backBufferStride = source.BackBufferStride;

			Int32Size pixel = new Int32Size(source.PixelWidth, source.PixelHeight);

			int x2 = pixel.Width - 1;

			int y2 = pixel.Height - 1;

			Color color = (FillColor.HasValue ? FillColor.Value : defaultColor);

			byte opasityvalue = Convert.ToByte(255.0 * Opasity);
			uint lineIntColor = ColorManager.GetIntColor(color) | (((uint) opasityvalue) << 24);

			opasityvalue = Convert.ToByte(255.0 * FillOpasity);
			uint fillIntColor = ColorManager.GetIntColor(color) | (((uint) opasityvalue) << 24);

			for (int i = 0; i < Count - 1; i++)
			{
				IGripper g1 = this[i];
				IGripper g2 = this[i + 1];

				int x1 = (int) (g1.Position.X * x2);
				int x_2 = (int) (g2.Position.X * x2);

				// Y is flipped because pixel rows grow downward: with a bitmap of 201 × 101, a
				// gripper at (0.5, 0.25) maps to x = 100 and y = 75.
				int y1 = (int) ((1 - g1.Position.Y) * y2);
				int y_2 = (int) ((1 - g2.Position.Y) * y2);

				// Any endpoint outside 0..x2 or 0..y2 sends the segment to the Clip variants,
				// which also receive the bitmap size.
				if ((x1 < 0) || (x_2 < 0) || (x1 > x2) || (x_2 > x2) || (y1 < 0) || (y_2 < 0) || (y1 > y2) || (y_2 > y2))
				{
					// clipping required
					if (this.GetFillDirection() == FillDirection.Up)
					{
						Unsafe.LineToFillUpClip(pBackBuffer, backBufferStride, pixel, x1, y1, x_2, y_2, lineIntColor, fillIntColor);
					}
					else
					{
						Unsafe.LineToFillDownClip(pBackBuffer, backBufferStride, pixel, x1, y1, x_2, y_2, pixel.Height, lineIntColor, fillIntColor);
					}
				}
				else
				{
					// no clipping required
					if (this.GetFillDirection() == FillDirection.Up)
					{
						Unsafe.LineToFillUp(pBackBuffer, backBufferStride, x1, y1, x_2, y_2, lineIntColor, fillIntColor);
					}
					else
					{
						Unsafe.LineToFillDown(pBackBuffer, backBufferStride, x1, y1, x_2, y_2, pixel.Height, lineIntColor, fillIntColor);
					}
				}
			}
		}
	}
}
