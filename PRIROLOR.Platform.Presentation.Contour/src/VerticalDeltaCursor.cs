/*
 * Draws and edits a cursor spanning two data indices, IndexStart and IndexStop, held in original
 * data coordinates like the single vertical cursor. Rendering fills every pixel column between the
 * two mapped positions with a band color, then overwrites both edge columns with the opaque cursor
 * color. Moving widens the span by one index at either end. SetIndex is the only public way to
 * change the indices, and it notifies the owning container.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour {
	#region VerticalDeltaCursor

	abstract class VerticalDeltaCursor : PlotCursor, IVerticalDeltaCursor {
		internal VerticalDeltaCursor(string name) : base(name) {
		}

		#region Render

		/// <summary>
		/// Base rendering runs first; this cursor then draws only if both indices lie within
		/// 0..original length - 1.
		/// </summary>
		protected override void OnRender(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual) {
			base.OnRender(source, colorTable, plotData, verticalAxisDir, axisMapping, visual);
			if (source == null)	return;
			if (colorTable == null)	return;
			if (plotData == null)	return;
			IPlotData original = plotData.Original;
			if (original == null)	return;
			int w = source.PixelWidth;
			int h = source.PixelHeight;
			int length0 = plotData.HorizontalLength;
			int length1 = original.HorizontalLength;
			if (this.IndexStart < 0)	return;
			if (this.IndexStart > (length1 - 1))	return;
			if (this.IndexStop < 0)	return;
			if (this.IndexStop > (length1 - 1))	return;
			int dataIndexStart = PropertyMap.GetHorizontalStartIndex(plotData);
			var start = PixelPoint.GetGridPoint(this.IndexStart - dataIndexStart, 0, length0, 0, w, 0);
			var stop = PixelPoint.GetGridPoint(this.IndexStop - dataIndexStart, 0, length0, 0, w, 0);


			int stride = source.BackBufferStride;
			var backBuffer = source.BackBuffer;
			const byte ALPHA = 255;
			uint argbMain = colorTable.CursorColor | ((uint)ALPHA << 24);

			const byte ALPHA2 = 80;
			// The band gets 80 ORed into the top byte, while the edges get 255; pixels are written
			// over, not blended with what lies beneath.
			uint argbBand = colorTable.CursorColor | ((uint)(ALPHA2 << 24));

			// If either edge maps outside the bitmap, this cursor draws nothing at all, not even
			// the edge that is visible.
			if (start.X >= 0 && start.X <= w - 1 && stop.X >= 0 && stop.X <= w - 1) {
				int x1 = start.X;
				int x2 = stop.X;
				// The edges are put in order first so the fill works whichever index is larger;
				// when both map to the same column the fill is skipped and a single line remains.
				if (x1 != x2) {
					if (x1 > x2) {
						int temp = x1;
						x1 = x2;
						x2 = temp;
					}
					for (int x = x1; x <= x2; x++) {
						for (int y = 0; y < h; y++) {
							// Each pixel takes 4 bytes and each row takes stride bytes, so pixel
							// (x, y) is at backBuffer + y * stride + x * 4.
							unsafe {
								*(uint*)(backBuffer + (y) * stride + (x) * 4) = argbBand;
							}
						}
					}
				}

				// Edge lines are drawn after the band so they keep the opaque color.
				for (int y = 0; y < h; y++) {
					unsafe {
						*(uint*)(backBuffer + (y) * stride + (x1) * 4) = argbMain;
						*(uint*)(backBuffer + (y) * stride + (x2) * 4) = argbMain;
					}
				}
			}
		}

		/// <summary>
		/// The base move runs first and its result is ignored. Left moves IndexStart down by one
		/// and Right moves IndexStop up by one, whatever step says, so moves widen the span rather
		/// than shift it. Unlike VerticalCursor, Right requires plotData.Original.
		/// </summary>
		protected override bool OnMove(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange) {
			base.OnMove(direction, step, plotData, pixelSize, owner, notifyChange);
			switch (direction) {
				case CursorMoveDirection.Left:
					if (this.IndexStart > 0) {
						return this.SetIndex(this.IndexStart - 1, this.IndexStop, owner, notifyChange);
					}
					break;
				case CursorMoveDirection.Right:
					if (plotData != null && plotData.Original != null && this.IndexStop < (plotData.Original.HorizontalLength - 1)) {
						return this.SetIndex(this.IndexStart, this.IndexStop + 1, owner, notifyChange);
					}
					break;
			}
			return false;
		}

		#endregion Render

		#region Read only

		/// <summary>
		/// When an override returns true, SetIndex changes nothing and returns false.
		/// </summary>
		protected virtual bool GetIsReadOnly() => false;

		#endregion Read only

		#region public int IndexStart => 

		/// <summary>
		/// Both index fields are protected, so subclasses can assign them directly, which skips
		/// SetIndex and its notification; -1 keeps the cursor from being drawn.
		/// </summary>
		protected int indexStart = -1;
		public int IndexStart {
			get { return this.indexStart; }
		}

		#endregion public int IndexStart => 

		#region public int IndexStop => 

		protected int indexStop = -1;
		public int IndexStop {
			get { return this.indexStop; }
		}

		#endregion public int IndexStop => 


		/// <summary>
		/// Checks read-only first, then returns false if both indices are unchanged. Otherwise it
		/// stores them without range or order checks and notifies the owner if the owner implements
		/// ICursorContainerInternal.
		/// </summary>
		public bool SetIndex(int indexStart, int indexStop, ICursorContainer owner, bool notifyChange) {
			if (GetIsReadOnly()) {
				return false;
			}
			if (this.indexStart == indexStart && this.indexStop == indexStop) {
				return false;
			}
			this.indexStart = indexStart;
			this.indexStop = indexStop;
			var containerInternal = owner as ICursorContainerInternal;
			if (containerInternal != null) {
				containerInternal.OnCursorPositionChanged(this, notifyChange, false);
			}
			return true;
		}
	}

	#endregion VerticalDeltaCursor
}
