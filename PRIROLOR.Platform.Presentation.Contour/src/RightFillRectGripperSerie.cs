/*
 * Mirror of the left-edge variant: two hidden, vertically fixed buddy grippers sit on the right
 * edge of the shaded rectangle and move it horizontally. A moved gripper is held at or right of
 * the left edge, and its X becomes the new right edge. A FillRect change puts both grippers back
 * on the right edge, at bottom and top. With DoubleCurveThickness set, an extra line is drawn one
 * pixel inside the right edge.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class RightFillRectGripperSerie : FillRectGripperSerie
	{
		public RightFillRectGripperSerie(string name, LogicalRect fillRect, double fillOpasity) : base(name, new IGripper[] {new Gripper(), new Gripper()}, fillRect, fillOpasity)
		{
			var gripperLeft = this[0] as Gripper;
			var gripperRight = this[1] as Gripper;
			if (gripperLeft != null && gripperRight != null)
			{
				gripperLeft.Position = new Point(fillRect.Right, fillRect.Bottom);
				gripperLeft.IsVisible = false;
				gripperLeft.Alignment = GripperAlignment.FixedVertical;
				gripperLeft.IsHitTestVisible = true;

				gripperRight.Position = new Point(fillRect.Right, fillRect.Top);
				gripperRight.IsVisible = false;
				gripperRight.Alignment = GripperAlignment.FixedVertical;
				gripperRight.IsHitTestVisible = true;

				gripperLeft.Buddies = new GripperCollection(gripperRight);
				gripperRight.Buddies = new GripperCollection(gripperLeft);

				// Only the bottom gripper gets the ExtendVerticalBuddie hit area.
				gripperLeft.HitArea = GripperHitArea.ExtendVerticalBuddie;
			}
		}

		internal override void OnGripperPositionChanged(Gripper gripper)
		{
			base.OnGripperPositionChanged(gripper);

			if (gripper.Position.X < FillRect.Left)
			{
				gripper.Position = new Point(FillRect.Left, gripper.Position.Y);
			}

			// The left edge stays fixed: with FillRect from 0.2 to 0.8, a move to 0.5 gives Width
			// 0.3, and a move to 0.1 is clamped to 0.2, giving Width 0.
			FillRect = new LogicalRect(FillRect.Left, FillRect.Y, gripper.Position.X - FillRect.Left, FillRect.Height);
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
					gripperLeft.Position = new Point(FillRect.Right, FillRect.Bottom);
				}
			}

			var gripperRight = this[1] as Gripper;
			if (gripperRight != null)
			{
				using (new FloatingGripperAlignmentScope(gripperRight))
				{
					gripperRight.Position = new Point(FillRect.Right, FillRect.Top);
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

			byte opasityvalue = Convert.ToByte(255.0 * this.Opasity);
			uint fgIntColor = ColorManager.GetIntColor(color) | (((uint) opasityvalue) << 24);

			PixelRect pFillBounds = this.GetBounds(pixelSize);

			// Right - 1 must be above zero so the extra column is at least column 1 of the bitmap.
			if (!pFillBounds.IsEmpty && pFillBounds.Right - 1 > 0)
			{
				Unsafe.VerticalLine(pBackBuffer, backBufferStride, pFillBounds.Top, pFillBounds.Bottom, pFillBounds.Right - 1, fgIntColor);
			}
		}
	}
}
