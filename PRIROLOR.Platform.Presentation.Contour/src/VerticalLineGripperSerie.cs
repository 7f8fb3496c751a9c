/*
 * Marks a fixed data X value with two hidden grippers at normalized heights 0 and 1 and labels it
 * with the serie's Name in a box at the top of the bitmap. Each gripper stores the raw X and
 * converts it through the axis mapping on every GetPosition call, so the line follows changes of
 * the axis.
 */
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class VerticalLineGripperSerie : GripperSerie
	{
		private class HiddenGripper : Gripper
		{
			private readonly float xValue = float.NaN;

			public HiddenGripper(float xValue, double normalizedY)
			{
				this.xValue = xValue;

				y = normalizedY;

				IsVisible = false;
			}

			/// <summary>
			/// Falls back to the base position when there is no mapping or normalization fails.
			/// </summary>
			public override System.Windows.Point GetPosition(IAxisMapping axisMapping)
			{
				if (axisMapping == null)
				{
					return base.GetPosition(axisMapping);
				}

				var values = new float[] {xValue};

				if (!axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null, false, false))
				{
					return base.GetPosition(axisMapping);
				}

				return new System.Windows.Point(values[0], y);
			}
		}


		public VerticalLineGripperSerie(string name, float xValue) : base(name, new GripperCollection(new HiddenGripper(xValue, 0), new HiddenGripper(xValue, 1)))
		{
			this.DoubleCurveThickness = true;
		}


		/// <summary>
		/// Static, so one pen is created on first use and shared by every instance.
		/// </summary>
		private static System.Windows.Media.Pen borderBen = null;

		internal override void RenderForeground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
			base.RenderForeground(source, pixelSize, defaultColor, serieIndex, graph, axisMapping);

			if (IsEmpty)
			{
				return;
			}

			var gripper0 = this.FirstOrDefault() as HiddenGripper;

			if (gripper0 == null)
			{
				return;
			}

			double normalizedValue = gripper0.GetPosition(axisMapping).X;

			// A value outside [0, 1] lies off the visible axis, so no label is drawn.
			if (normalizedValue < 0 || normalizedValue > 1)
			{
				return;
			}

			int x = Normalize.ToIndex(normalizedValue, pixelSize.Width, RoundingDirection.Floor, false);
			int y = 0;

			var text = FontFactory.CreateFormattedText(Name, false, graph, System.Windows.Media.Brushes.Black);

			if (borderBen == null)
			{
				borderBen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1);
			}

			WriteableBitmapHelper.RenderTextBox(source, text, x, y, System.Windows.Media.Brushes.White, borderBen, 1);
		}
	}
}
