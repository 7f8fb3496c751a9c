/*
 * Draws a cursor at one data index as an opaque vertical line three pixels wide down the whole
 * bitmap, and moves it one data index at a time. Index is held in the coordinates of the original,
 * full-length data. Rendering converts it to a column of the possibly shortened plotData by
 * subtracting that data's horizontal start index before mapping to pixels. SetIndex is the only
 * place the index changes, and it reports each change to the owning container.
 */
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour {
	#region VerticalCursor

	abstract class VerticalCursor : PlotCursor, IVerticalCursor {
		public VerticalCursor(string name) : base(name) {
		}

		#region Render

		/// <summary>
		/// Draws nothing if any input is null or if Index lies outside 0..original length - 1; the
		/// default index of -1 keeps a new cursor hidden until it is set.
		/// </summary>
		protected override void OnRender(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual) {
			if (source == null)	return;
			if (colorTable == null)	return;
			if (plotData == null)	return;
			IPlotData original = plotData.Original;
			if (original == null)	return;
			int w = source.PixelWidth;
			int h = source.PixelHeight;
			int length0 = plotData.HorizontalLength;
			int length1 = original.HorizontalLength;
			if (this.Index < 0)	return;
			if (this.Index > (length1 - 1))	return;
			int dataIndexStart = PropertyMap.GetHorizontalStartIndex(plotData);
			var pnt0 = PixelPoint.GetGridPoint(this.Index - dataIndexStart, 0, length0, 0, w, 0);

			int x0 = pnt0.X;
			int stride = source.BackBufferStride;
			var backBuffer = source.BackBuffer;
			const byte ALPHA = 255;
			// ORing in 0xFF000000 sets the top byte to full alpha whatever CursorColor holds
			// there.
			uint argbMain = colorTable.CursorColor | ((uint)ALPHA << 24);


			// Each of the three columns x - 1, x and x + 1 is written only if it lies inside the
			// bitmap, so a cursor at the edge is drawn two pixels wide.
			if (x0 >= 0 && x0 <= w - 1) {
				Unsafe.VerticalLine(backBuffer, stride, h, x0, argbMain);
			}
			x0 = pnt0.X - 1;
			if (x0 >= 0 && x0 <= w - 1) {
				Unsafe.VerticalLine(backBuffer, stride, h, x0, argbMain);
			}
			x0 = pnt0.X + 1;
			if (x0 >= 0 && x0 <= w - 1) {
				Unsafe.VerticalLine(backBuffer, stride, h, x0, argbMain);
			}
		}

		/// <summary>
		/// Moves by one index whatever step says; the right limit uses the original data length, or
		/// plotData's own length when it has no original.
		/// </summary>
		protected override bool OnMove(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange) {
			switch (direction) {
				case CursorMoveDirection.Left:
					if (this.Index > 0) {
						return this.SetIndex(this.Index - 1, owner, notifyChange);
					}
					break;
				case CursorMoveDirection.Right:
					if (plotData != null && this.Index < ((plotData.Original ?? plotData).HorizontalLength - 1)) {
						return this.SetIndex(this.Index + 1, owner, notifyChange);
					}
					break;
			}
			return false;
		}

		protected override bool GetIsAdornerVisible() {
			return false;
		}

		#endregion Render

		#region public int Index => 

		private int index = -1;
		public int Index {
			get { return this.index; }
		}

		/// <summary>
		/// Returns false and sends no notification when the index is unchanged. Otherwise it stores
		/// the index without range checks and notifies the owner only if the owner implements
		/// ICursorContainerInternal.
		/// </summary>
		public bool SetIndex(int index, ICursorContainer owner, bool notifyChange) {
			if (this.index == index) {
				return false;
			}
			this.index = index;
			var containerInternal = owner as ICursorContainerInternal;
			if (containerInternal != null) {
				containerInternal.OnCursorPositionChanged(this, notifyChange, false);
			}
			return true;
		}

		#endregion public int Index => 
	}

	#endregion VerticalCursor
}
