/*
 * Shades a rectangle whose left edge is moved horizontally by a pair of hidden, vertically fixed
 * grippers linked as buddies. Moving either gripper clamps it so it never passes the right edge
 * and rebuilds FillRect from its X. A change to FillRect puts both grippers back on the left edge,
 * at bottom and top. When DoubleCurveThickness is set, the foreground gets an extra one-pixel line
 * just inside the left edge.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class LeftFillRectGripperSerie : FillRectGripperSerie
	{
		public LeftFillRectGripperSerie(string name, LogicalRect fillRect, double fillOpasity, int idBottom, int idTop) : base(name, new IGripper[] {new Gripper(), new Gripper()}, fillRect, fillOpasity)
		{
			var gripperLeft = this[0] as Gripper;
			var gripperRight = this[1] as Gripper;
			if (gripperLeft != null && gripperRight != null)
			{
				gripperLeft.Id = idBottom;
				gripperLeft.Position = new Point(fillRect.Left, fillRect.Bottom);
				gripperLeft.IsVisible = false;
				gripperLeft.Alignment = GripperAlignment.FixedVertical;
				gripperLeft.IsHitTestVisible = true;

				gripperRight.Id = idTop;
				gripperRight.Position = new Point(fillRect.Left, fillRect.Top);
				gripperRight.IsVisible = false;
				gripperRight.Alignment = GripperAlignment.FixedVertical;
				gripperRight.IsHitTestVisible = true;

				gripperLeft.Buddies = new GripperCollection(gripperRight);
				gripperRight.Buddies = new GripperCollection(gripperLeft);

				// Only the bottom gripper is given the ExtendVerticalBuddie hit area; the top one
				// keeps its default.
				gripperLeft.HitArea = GripperHitArea.ExtendVerticalBuddie;
			}
		}

		public LeftFillRectGripperSerie(string name, LogicalRect fillRect, double fillOpasity) : this(name, fillRect, fillOpasity, 0, 0)
		{
		}

		public LeftFillRectGripperSerie(string name, LogicalRect fillRect) : this(name, fillRect, DefaultFillOpasity, 0, 0)
		{

		}


		internal override void OnGripperPositionChanged(Gripper gripper)
		{
			base.OnGripperPositionChanged(gripper);

			if (gripper.Position.X > FillRect.Right)
			{
				gripper.Position = new Point(FillRect.Right, gripper.Position.Y);
			}

			// The right edge stays fixed: with FillRect from 0.2 to 0.8, a gripper moved to 0.5
			// gives Left 0.5 and Width 0.3, and one moved to 0.9 is clamped to 0.8, leaving Width
			// 0.
			FillRect = new LogicalRect(gripper.Position.X, FillRect.Y, FillRect.Right - gripper.Position.X, FillRect.Height);
		}

		protected override void OnFillRectChanged()
		{
			base.OnFillRectChanged();

			if (Count < 2)
			{
				return;
			}

			var gripperLeft = this[0] as Gripper;
			if (gripperLeft != null)
			{
				using (new FloatingGripperAlignmentScope(gripperLeft))
				{
					gripperLeft.Position = new Point(FillRect.Left, FillRect.Bottom);
				}
			}

			var gripperRight = this[1] as Gripper;
			if (gripperRight != null)
			{
				using (new FloatingGripperAlignmentScope(gripperRight))
				{
					gripperRight.Position = new Point(FillRect.Left, FillRect.Top);
				}
			}
		}


		internal override void RenderForeground(WriteableBitmap source, PixelSize pixelSize, Color defaultColor, int serieIndex, Graph graph, IAxisMapping axisMapping)
		{
			base.RenderForeground(source, pixelSize, defaultColor, serieIndex, graph, axisMapping);

			if (!this.isVisible)
			{
				return;
			}

			if (!this.DoubleCurveThickness)
			{
				return;
			}

			if (source == null)
			{
				return;
			}

			var pBackBuffer = source.BackBuffer;
			var backBufferStride = source.BackBufferStride;

			Color color = (this.Color.HasValue ? this.Color.Value : defaultColor);

			// Alpha is 255 × Opasity rounded to the nearest byte, e.g. 0.5 gives 128, and is ORed
			// into the top eight bits of the colour value.
			byte opasityvalue = Convert.ToByte(255.0 * this.Opasity);
			uint fgIntColor = ColorManager.GetIntColor(color) | (((uint) opasityvalue) << 24);

			PixelRect pFillBounds = this.GetBounds(pixelSize);

			// Left + 1 must stay below the bitmap width so the extra column lies inside the
			// buffer.
			if (!pFillBounds.IsEmpty && pFillBounds.Left + 1 < pixelSize.Width)
			{
				Unsafe.VerticalLine(pBackBuffer, backBufferStride, pFillBounds.Top, pFillBounds.Bottom, pFillBounds.Left + 1, fgIntColor);
			}
		}
	}
}
