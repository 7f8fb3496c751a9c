using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// A LevelGraphCursor is a cursor that is used to mark 'level' (Y) values within the graph.
	/// </summary>
	internal class LevelGraphCursor : GraphCursor, ILevelGraphCursor
	{
		#region Public properties

		private double level = double.NaN;

		/// <summary>
		/// The level at which the cursor resides.
		/// </summary>
		public double Level
		{
			get { return level; }
		}

		/// <summary>
		/// Sets the level of this cursor.
		/// </summary>
		public bool SetLevel(double value, ICursorContainer owner, bool notifyChange)
		{
			// Exact comparison: NaN never equals NaN, so setting NaN while the level is NaN still
			// counts as a change and notifies the owner.
			if (level == value)
				return false;

			level = value;

			if (owner is ICursorContainerInternal)
				((ICursorContainerInternal)owner).OnCursorPositionChanged(this, notifyChange, false);

			return true;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new LevelGraphCursor.
		/// </summary>
		public LevelGraphCursor()
			: base("Level", /* isVisible: */ false, /* isAdornerVisible: */ true)
		{
		}

		#endregion

		#region OnClone method

		/// <summary>
		/// Create a clone of this object and return it.
		/// </summary>
		protected override ICursor OnClone()
		{
			// The clone starts with a NaN level and the constructor defaults; the current level
			// and visibility are not copied.
			return new LevelGraphCursor();
		}

		#endregion

		#region OnRender method

		/// <summary>
		/// Render the cursor.
		/// </summary>
		protected override void OnRender(WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection styleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
		{
			// Hidden cursors draw nothing, and a NaN level is left unresolved until the cursor is
			// rendered visible.
			if (!((IGraphCursor)this).IsVisible) return; // Not visible, no point in rendering.

			// Draw the cursor.
			int stride = source.BackBufferStride;
			IntPtr buffer = source.BackBuffer;
			int width = source.PixelWidth;
			int height = source.PixelHeight;

			uint color = 0;
			// Without a colour array the line is drawn with colour 0.
			if (colors != null && colors.Length > 0)
				color = colors[0];

			// This check comes after the back-buffer fields are read, so a null source fails
			// before a null mapping is caught.
			if (axisMapping == null) return;

			// Determine the level.
			if (double.IsNaN(Level))
			{
				// An unset level is resolved to the data value at the middle of the level axis;
				// normalized 0.5 maps back to that value.
				float[] item = new float[] { 0.5F };
				if (axisMapping.InverseNormalizedValues(item, AxisOrientation.Level, null, false))
					level = item[0];
			}

			float lev = Convert.ToSingle(Level);
			float[] levArr = new float[] { lev };
			// The level is narrowed to float before normalizing, so the drawn value can differ
			// slightly from the stored double.
			if (!axisMapping.NormalizeValues(levArr, AxisOrientation.Level, null, false, false)) return; // Nothing we can do if the value cannot be normalized.

			// Normalized values grow upward while pixel rows grow downward; e.g. normalized 0.25
			// with height 101 gives 0.75 * 100 = row 75.
			double vo = Normalize.Validate((1.0F - levArr[0]));
			int py = (int)(vo * (height - 1));

			// Draw the horizontal (top) line.
			Unsafe.HorizontalLine(buffer, stride, width, py, color);

			// Draw the amplitude value next to the cursor.
			FormattedText ft = FontFactory.CreateFormattedText(FloatingPointString.Format(lev, 1, false), false, null, Brushes.White);
			// The label is drawn at the left edge on the cursor row, in white on a box filled with
			// the line colour.
			WriteableBitmapHelper.RenderTextBox(source, ft, 0, py, new SolidColorBrush(ColorManager.GetColor(color)), null, 1);
		}

		#endregion

		#region OnMove method

		/// <summary>
		/// Override to move the cursors
		/// </summary>
		protected override bool OnMove(CursorMoveDirection direction, int step, IGraphDataCollection graphData, ICursorContainer owner, bool notifyChange)
		{
			// Level cursors do not respond to move commands.
			return false;
		}

		#endregion

		#region OnHitTest method

		/// <summary>
		/// Override to hit test the cursors.
		/// </summary>
		protected override CursorHit OnHitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
		{
			if (source == null) return CursorHit.None;
			if (axisMapping == null) return CursorHit.None;

			int width = source.PixelWidth;
			int height = source.PixelHeight;

			// Uses the same normalization and row mapping as OnRender, so the hit band matches the
			// drawn line.
			float lev = Convert.ToSingle(Level);
			float[] levArr = new float[] { lev };
			if (!axisMapping.NormalizeValues(levArr, AxisOrientation.Level, null, false, false)) return CursorHit.None; // Nothing we can do if it cannot be normalized;

			double vo = Normalize.Validate((1.0f - levArr[0]));
			int py = (int)(vo * (height - 1));

			// Hit test.
			if (py >= 0 && py <= height - 1)
			{
				// The hit band spans rows py-3 through about py+2, six rows tall across the full
				// width.
				PixelRect r = new PixelRect(0, py - 3, width, 6);

				if (r.Contains(point))
					return CursorHit.Body;
			}

			return CursorHit.None;
		}

		#endregion

		#region GetToggleKey method

		/// <summary>
		/// Gets the shortcut key for toggling this cursor.
		/// </summary>
		protected override Key GetToggleKey()
		{
			// Pressing L toggles this cursor.
			return Key.L;
		}

		#endregion

		#region GetIsAdornerVisible method

		/// <summary>
		/// Returns False because the LevelGraphCursor has no adorner.
		/// </summary>
		protected override bool GetIsAdornerVisible()
		{
			// Always false whatever the stored flag, so the base constructor's isAdornerVisible:
			// true never shows.
			return false; // There is no adorner.
		}

		#endregion
	}
}
