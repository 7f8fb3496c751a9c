/*
 * Marks a horizontal data range on the plot with a shaded column and an optional label box. The
 * range is kept in data units and normalized through the axis mapping on every render, so the
 * background and foreground passes each recompute the same pixel columns x1 and x2. Labels of
 * several markers are stacked downward by serieIndex. The serie carries no grippers and is built
 * only through Create.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class MarkerSerie : GripperSerie
	{
		/// <summary>
		/// Public and mutable: it seeds the fillOpacity initializer and the Create overload without
		/// an opacity, so a change affects only markers created afterwards.
		/// </summary>
		public static double defaultFillOpacity = 0.15;

		private readonly string label = String.Empty;

		private readonly Color labelBackground = Colors.White;
		private readonly Color labelForeground = Colors.Black;

		private readonly Color fillColor = Colors.AliceBlue;
		private readonly Color borderColor = Colors.Aqua;
		private readonly double fillOpacity = defaultFillOpacity;

		private RangeSingle range = RangeSingle.Empty;

		private MarkerSerie(string label, string id, RangeSingle range, Color fillColor, Color borderColor, Color labelBackground, Color labelForeground, double fillOpacity) : base(id, GripperCollection.Empty)
		{
			this.label = label;
			this.labelBackground = labelBackground;
			this.labelForeground = labelForeground;
			this.fillColor = fillColor;
			this.borderColor = borderColor;

			this.range = range;
			this.fillOpacity = fillOpacity;

			// Border drawing uses Opasity, so the border starts fully opaque.
			this.Opasity = 1.0;
		}


		public static MarkerSerie Create(string label, string id, RangeSingle range, Color fillColor, Color borderColor, Color labelBackground, Color labelForeground, double fillOpacity)
		{
			return new MarkerSerie(label, id, range, fillColor, borderColor, labelBackground, labelForeground, fillOpacity);
		}

		public static MarkerSerie Create(string label, string id, RangeSingle range, Color fillColor, Color borderColor, Color labelBackground, Color labelForeground)
		{
			return MarkerSerie.Create(label, id, range, fillColor, borderColor, labelBackground, labelForeground, defaultFillOpacity);
		}

		public RangeSingle Range
		{
			get { return this.range; }
		}

		/// <summary>
		/// The return value tells the caller whether the range actually changed; an equal range
		/// leaves the field untouched.
		/// </summary>
		public bool SetRange(RangeSingle range)
		{
			if (this.range.Equals(range))
			{
				return false;
			}

			this.range = range;
			return true;
		}

		/// <summary>
		/// Applies the same normalization the render passes use: false with no mapping, on failed
		/// normalization, or when the upper end maps below 0, i.e. the whole range lies left of the
		/// visible axis.
		/// </summary>
		public static bool ValidateRange(RangeSingle range, IAxisMapping axisMapping)
		{
			if (axisMapping == null)
			{
				return false;
			}

			var values = range.ToArray();

			if (!axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
			{
				return false;
			}

			if (values[1] < 0)
			{
				return false;
			}

			return true;
		}

		public string Label
		{
			get { return this.label; }
		}


		public double FillOpasity
		{
			get { return this.fillOpacity; }
		}

		public Color FillColor
		{
			get { return this.fillColor; }
		}

		public Color BorderColor
		{
			get { return this.borderColor; }
		}

		/// <summary>
		/// Created on the first foreground render that has a label and reused afterwards.
		/// </summary>
		private Brush labelFillBrush = null;

		private Brush labelTextBrush = null;

		private Pen labelBorderPen = null;

		/// <summary>
		/// NaN means not measured yet; the label's height is measured once and cached.
		/// </summary>
		private double textheight = Double.NaN;

		internal override void RenderForeground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
			base.RenderForeground(source, pixelSize, defaultColor, serieIndex, graph, axisMapping);

			if (String.IsNullOrEmpty(Label) )
			{
				return;
			}

			if (this.labelFillBrush == null)
			{
				this.labelFillBrush = new SolidColorBrush(this.labelBackground);
			}

			if (this.labelTextBrush == null)
			{
				this.labelTextBrush = new SolidColorBrush(this.labelForeground);
			}

			if (this.labelBorderPen == null)
			{
				this.labelBorderPen = new Pen(labelTextBrush, 1);
			}

			if (Double.IsNaN(this.textheight))
			{
				FormattedText text = FontFactory.CreateFormattedText(Label, false, graph, this.labelTextBrush);
				this.textheight = FontFactory.GetFormattedTextHeight(text);
			}

			// Labels are stacked 3 pixels apart: with a text height of 14, serieIndex 2 gives 1 +
			// 2 × 17 = 35 pixels from the top.
			int upShift = 1 + serieIndex * ((int)textheight + 3);
			if (upShift > pixelSize.Height)
			{
				return;
			}

			if (axisMapping == null)
			{
				return;
			}

			var values = Range.ToArray();

			if (!axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
			{
				return;
			}

			// Stops when the upper end maps below 0, the same rule ValidateRange applies.
			if (values[1] < 0)
			{
				return;
			}

			values.Validate();

			// Normalized ends scale to columns 0..Width-1: with a width of 101 and values 0.25 and
			// 0.5, x1 is 25 and x2 is 50.
			int x1 = (int)(values[0] * (pixelSize.Width - 1));
			int x2 = (int)(values[1] * (pixelSize.Width - 1));

			var pixelRect = new PixelRect(x1, 0, x2 - x1, pixelSize.Height);

			var text2 = FontFactory.CreateFormattedText(Label, false, graph, this.labelTextBrush);
			int textY = pixelRect.Top + 1 + serieIndex * ((int)textheight + 3);
			if (textY > pixelRect.Height)
			{
				return;
			}

			WriteableBitmapHelper.RenderTextBox(source, text2, pixelRect.Left, textY, labelFillBrush, labelBorderPen, 1.0);
		}

		internal override void RenderBackground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
			base.RenderBackground(source, pixelSize, defaultColor, serieIndex, graph, axisMapping);

			if (source == null)
			{
				return;
			}

			var pBackBuffer = source.BackBuffer;
			var backBufferStride = source.BackBufferStride;

			// The border colour takes its alpha from Opasity and the fill colour from FillOpasity,
			// each as 255 × opacity rounded.
			byte opasityvalue = Convert.ToByte(255.0 * Opasity);
			uint topLeftIntColor = ColorManager.GetIntColor(BorderColor) | (((uint)opasityvalue) << 24);

			opasityvalue = Convert.ToByte(255.0 * FillOpasity);
			uint topRightIntColor = ColorManager.GetIntColor(FillColor) | (((uint)opasityvalue) << 24);

			if (axisMapping == null)
			{
				return;
			}

			var values = Range.ToArray();

			if (!axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
			{
				return;
			}

			if (values[1] < 0)
			{
				return;
			}

			values.Validate();

			int x1 = (int)(values[0] * (pixelSize.Width - 1));
			int x2 = (int)(values[1] * (pixelSize.Width - 1));

			var pixelRect = new PixelRect(x1, 0, x2 - x1, pixelSize.Height);

			// filling rectangle
			if (!pixelRect.IsEmpty)
			{
				Unsafe.FillRect(pBackBuffer, backBufferStride, pixelRect, topLeftIntColor, topRightIntColor, true, true);
			}

			// in empty region we render vertial line for border
			if (pixelRect.IsEmpty && pixelRect.Width == 0 && pixelRect.Height > 0)
			{
				opasityvalue = Convert.ToByte(255.0 * Opasity);
				uint intColor = ColorManager.GetIntColor(BorderColor) | (((uint)opasityvalue) << 24);

				Unsafe.LineTo(pBackBuffer, backBufferStride, pixelRect.Left, pixelRect.Top, pixelRect.Left, pixelRect.Bottom - 1, intColor);
			}

		}
	}
}
