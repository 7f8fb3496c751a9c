/*
 * Groups grippers into a named series that draws itself into a WriteableBitmap and supplies the
 * point list for its connecting curve. Each constructor hands the grippers to the base collection
 * and makes the series the owner of every concrete Gripper among them. An optional function
 * provider, when set, replaces the default curve built from gripper positions. RenderForeground
 * first paints each visible gripper's marker from its pixel edges, then calls GetFunction and
 * joins the returned normalized points with line segments. Series visibility gates all drawing;
 * series color and opacity apply to the curve, while each gripper's own color, opacity and
 * visibility apply to its marker.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class GripperSerie : GripperCollection
	{
		/// <summary>
		/// When non-null, GetFunction returns whatever this provider yields instead of the gripper
		/// positions; only the constructors that take a provider set it.
		/// </summary>
		private readonly IGripperSerieFunctionProvider functionProvider;


		public GripperSerie(string name, IEnumerable<IGripper> list)
			: base(list)
		{
			this.name = name;
			if (list != null)
			{
				foreach (IGripper gripper in list)
				{
					// Only concrete Gripper items get this series as owner; other IGripper
					// implementations get no owner from this loop.
					Gripper gr = gripper as Gripper;
					if (gr != null)
					{
						gr.OwnerSerie = this;
					}
				}
			}
		}

		public GripperSerie(string name, IGripper gripper) :
			this(name, new[] { gripper })
		{
		}

		public GripperSerie(string name, IGripper gripper1, IGripper gripper2) :
			this(name, new[] { gripper1, gripper2 })
		{
		}

		public GripperSerie(string name, IGripper gripper1, IGripper gripper2, IGripper gripper3) :
			this(name, new[] { gripper1, gripper2, gripper3 })
		{
		}

		public GripperSerie(string name, IGripper gripper1, IGripper gripper2, IGripper gripper3, IGripper gripper4) :
			this(name, new[] { gripper1, gripper2, gripper3, gripper4 })
		{
		}

		/// <summary>
		/// The chained constructor runs first and sets the owners, then the provider is stored; the
		/// provider overloads below pack their grippers into an array and route through here.
		/// </summary>
		public GripperSerie(string name, IList<IGripper> list, IGripperSerieFunctionProvider functionProvider) :
			this(name, list)
		{
			this.functionProvider = functionProvider;
		}

		public GripperSerie(string name, IGripper gripper, IGripperSerieFunctionProvider functionProvider) :
			this(name, new[] { gripper }, functionProvider)
		{
		}

		public GripperSerie(string name, IGripper gripper1, IGripper gripper2, IGripperSerieFunctionProvider functionProvider) :
			this(name, new[] { gripper1, gripper2 }, functionProvider)
		{
		}

		public GripperSerie(string name, IGripper gripper1, IGripper gripper2, IGripper gripper3, IGripperSerieFunctionProvider functionProvider) :
			this(name, new[] { gripper1, gripper2, gripper3 }, functionProvider)
		{
		}

		public GripperSerie(string name, IGripper gripper1, IGripper gripper2, IGripper gripper3, IGripper gripper4, IGripperSerieFunctionProvider functionProvider) :
			this(name, new[] { gripper1, gripper2, gripper3, gripper4 }, functionProvider)
		{
		}

		/// <summary>
		/// The empty-string initializer is always replaced by the constructor, so Name returns
		/// whatever was passed, null included.
		/// </summary>
		private readonly string name = string.Empty;
		public string Name
		{
			get
			{
				return name;
			}
		}

		public Color? color = null;
		public Color? Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>
		/// Opacity in the range 0 to 1; the setter clamps, so 1.5 is stored as 1 and -0.2 as 0.
		/// </summary>
		public double opasity = 1;
		public double Opasity
		{
			get
			{
				return opasity;
			}
			set
			{
				double newValue = value;

				if (newValue > 1)
				{
					newValue = 1;
				}
				if (newValue < 0)
				{
					newValue = 0;
				}
				opasity = newValue;
			}
		}
		public bool isVisible = true;
		public bool IsVisible
		{
			get { return isVisible; }
			set { isVisible = value; }
		}
		private bool doubleCurveThickness = false;
		public bool DoubleCurveThickness
		{
			get { return doubleCurveThickness; }
			set { doubleCurveThickness = value; }
		}

		public IList<System.Windows.Point> GetFunction(PixelSize size, Graph graph)
		{
			return GetFunction(size, graph, null);
		}

		public IList<System.Windows.Point> GetFunction(PixelSize size, Graph graph, IAxisMapping axisMapping)
		{
			// A provider takes over completely, and the axis mapping is not passed on to it.
			if (functionProvider != null)
			{
				return functionProvider.GetFunction(this, size, graph);
			}

			// Default curve: one point per gripper, in collection order, taken from its position
			// under the given axis mapping; RenderForeground treats these as normalized 0 to 1
			// coordinates.
			List<System.Windows.Point> list = new List<System.Windows.Point>();
			foreach (Gripper item in this)
			{
				list.Add(item.GetPosition(axisMapping));
			}
			return list;
		}

		public IGripperSerieFunctionProvider FunctionProvider
		{
			get
			{
				return functionProvider;
			}
		}

		/// <summary>
		/// Hook for drawing beneath the foreground; this class paints nothing here.
		/// </summary>
		internal virtual void RenderBackground(WriteableBitmap source, PixelSize pixelSize, System.Windows.Media.Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
		}

		/// <summary>
		/// Writes pixels straight into the bitmap's back buffer through the Unsafe helpers, using
		/// the stride to address rows.
		/// </summary>
		internal virtual void RenderForeground(WriteableBitmap source, PixelSize pixelSize, System.Windows.Media.Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
			// A hidden series draws neither markers nor curve.
			if (!IsVisible)
			{
				return;
			}

			if (source == null)
			{
				return;
			}

            IntPtr buffer = source.BackBuffer;
			int xStride = source.BackBufferStride;

			Int32Size pixelSize32 = pixelSize.ToInt32Size();

			int pixelSizeXMinusOne = pixelSize.Width - 1;
			int pixelSizeYMinusOne = pixelSize.Height - 1;

			foreach (Gripper gripper in this)
			{
				if (gripper != null && gripper.IsVisible)
				{
					// When the gripper has no color, the marker falls back to the passed default
					// color, not the series color.
					System.Windows.Media.Color actualColor = gripper.Color.HasValue ? gripper.Color.Value : defaultColor;

					// Two versions of the same color: fully opaque for outlines, and one carrying
					// the gripper's opacity for fills.
					byte alpha = 255;
					uint intColor = ColorManager.GetIntColor(actualColor) | (((uint)alpha) << 24);

					// Convert.ToByte rounds to even, so an opacity of 0.5 gives 127.5 and then
					// alpha 128.
					alpha = Convert.ToByte(255d * gripper.Opasity);
					uint intColorTrans = ColorManager.GetIntColor(actualColor) | (((uint)alpha) << 24);

					int left;
					bool hasLeft = gripper.TryGetLeft(pixelSize.Width, out left);

					int right;
					bool hasRight = gripper.TryGetRight(pixelSize.Width, out right);

					int centerX = gripper.GetCenterX(pixelSize.Width);

					// A gripper with neither horizontal edge inside the width is skipped; if only
					// one edge is available, the other is pinned to the bitmap border, so a marker
					// cut off at the left starts at column 0.
					if (hasLeft || hasRight)
					{
						if (!hasLeft && hasRight)
						{
							left = 0;
						}
						if (hasLeft && !hasRight)
						{
							right = pixelSize.Width - 1;
						}
						int top;
						bool hasTop = gripper.TryGetTop(pixelSize.Height, out top);
						int bottom;
						bool hasBottom = gripper.TryGetBottom(pixelSize.Height, out bottom);
						// The same rule applies vertically: with no top and no bottom nothing is
						// drawn, and a missing one is pinned to row 0 or the last row.
						if (hasTop || hasBottom)
						{
							if (!hasTop && hasBottom)
							{
								top = 0;
							}
							if (hasTop && !hasBottom)
							{
								bottom = pixelSize.Height - 1;
							}
							switch (gripper.Shape)
							{
								// Top and bottom rows are opaque and the rows between are filled
								// with the translucent color; when bottom is top plus one there
								// are no inner rows.
								case GripperShape.Square:
									Unsafe.HorizontalLine(buffer, xStride, left, right, top, intColor);
									for (int y = top + 1; y < bottom; y++)
									{
										Unsafe.HorizontalLine(buffer, xStride, left, right, y, intColorTrans);
									}
									Unsafe.HorizontalLine(buffer, xStride, left, right, bottom, intColor);
									break;
								// Outline only: a flat edge along the top, and two sides meeting
								// at the center column on the bottom row.
								case GripperShape.DownTriangle:
									Unsafe.HorizontalLine(buffer, xStride, left, right, top, intColor);
									Unsafe.LineTo(buffer, xStride, left, top, centerX, bottom, intColor);
									Unsafe.LineTo(buffer, xStride, right, top, centerX, bottom, intColor);
									break;
								// Mirror of the down triangle: base on the bottom row, apex at the
								// center column on the top row.
								case GripperShape.UpTriangle:
									Unsafe.HorizontalLine(buffer, xStride, left, right, bottom, intColor);
									Unsafe.LineTo(buffer, xStride, left, bottom, centerX, top, intColor);
									Unsafe.LineTo(buffer, xStride, right, bottom, centerX, top, intColor);
									break;
							}
						}
					}
				}
			}

			// The curve pass runs after all markers, so its segments are drawn over them.
			IList<System.Windows.Point> points = GetFunction(pixelSize, graph, axisMapping);

			// At least two points are needed to form one segment; the curve uses the series color
			// and opacity rather than per-gripper ones.
			if (points != null && points.Count > 1)
			{
				System.Windows.Media.Color actualColor = Color.HasValue ? Color.Value : defaultColor;
				byte alpha = Convert.ToByte(255d * Opasity);
				uint intColor = ColorManager.GetIntColor(actualColor) | (((uint)alpha) << 24);
                for (int i = 0; i < points.Count - 1; i++)
                {
                    // Normalized X maps onto 0..width-1 and Y is flipped so that 1 is the top row;
                    // with width 101 and height 51, the point (0.25, 0.5) becomes column 25 and
                    // row 25.
                    int x1 = (int)(points[i].X * (double)pixelSizeXMinusOne);
                    int y1 = (int)((1 - points[i].Y) * (double)pixelSizeYMinusOne);

                    int x2 = (int)(points[i + 1].X * (double)pixelSizeXMinusOne);
                    int y2 = (int)((1 - points[i + 1].Y) * (double)pixelSizeYMinusOne);

                    // A segment is drawn only when both endpoints fall inside the bitmap; a
                    // segment with either end outside is skipped whole, not shortened.
                    if(x1 >= 0 && x1 <= pixelSizeXMinusOne && x2 >= 0 && x2 <= pixelSizeXMinusOne &&
                        y1 >= 0 && y1 <= pixelSizeYMinusOne && y2 >= 0 && y2 <= pixelSizeYMinusOne )
                    {
                        Unsafe.LineToClip(buffer, xStride, pixelSize32, x1, y1, x2, y2, intColor);
                    }
                }
			}
		}

		/// <summary>
		/// Hook for reacting when a gripper's position changes; this class does nothing with it.
		/// </summary>
		internal virtual void OnGripperPositionChanged(Gripper gripper)
		{
		}

		/// <summary>
		/// Returns the box spanned by the grippers' pixel centers, or PixelRect.Empty when that box
		/// would have no width or height.
		/// </summary>
		protected static PixelRect GetBounds(IList<IGripper> list, PixelSize size)
		{
			// Sentinels that any real center overwrites; if the list is empty they survive, and
			// the check below returns Empty.
			int left = int.MaxValue;
			int right = int.MinValue;
			int top = int.MaxValue;
			int bottom = int.MinValue;

			foreach (Gripper gripper in list)
			{
				PixelPoint pt = gripper.GetCenter(size.Width, size.Height);
				if (pt.X < left)
					left = pt.X;

				if (pt.X > right)
					right = pt.X;

				if (pt.Y > bottom)
					bottom = pt.Y;

				if (pt.Y < top)
					top = pt.Y;
			}

			if (left == int.MaxValue || right == int.MinValue || top == int.MaxValue || bottom == int.MinValue)
				return PixelRect.Empty;

			// A single gripper, or grippers all in one column or one row, give a zero-size box and
			// return Empty.
			if (left >= right)
				return PixelRect.Empty;

			if (top >= bottom)
				return PixelRect.Empty;

			// Width and height are the center spans: centers (10, 5) and (30, 25) give a rect at
			// (10, 5) sized 20 by 20.
			return new PixelRect(left, top, right - left, bottom - top);
		}
	}
}
