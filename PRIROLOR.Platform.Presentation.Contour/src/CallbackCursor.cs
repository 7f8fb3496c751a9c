/*
 * CallbackCursor is a point cursor that draws itself straight into a WriteableBitmap's back buffer
 * and asks an ICallback for extra data. Render checks its inputs and drops the cursor if it lies
 * outside the uncropped data. It shifts the point by the crop start indices and maps it to a
 * framebuffer pixel, then lets the callback decide which crosshair lines to draw. The callback may
 * also return a value per column, which Render joins into a polyline. Move gets a new position
 * from an ICallback2 and stores it through SetPoint, which tells the owner container when the
 * point really changed.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Executing callbacks in this class is bad idea for threading context. As a solution, queuing comes into mind. You must have carefully monitor the picnic level.
	/// </summary>
	public class CallbackCursor : ICallbackCursor
	{
		private readonly ICallback callback;
		private readonly string name = string.Empty;
		/// <summary>
		/// Starts as PixelPoint.Undefined and changes only through SetPoint, which Move also uses.
		/// </summary>
		private PixelPoint point = PixelPoint.Undefined;
		public CallbackCursor( string name , ICallback callback )
		{
			this.name = name;
			this.callback = callback;
		}
		#region ICursor
		public string Name
		{
			get {
				return name;
			}
		}
		public Key ToggleKey
		{
			get {
				return Key.None;
			}
		}
		/// <summary>
		/// Always reports no change, so this cursor never follows another cursor.
		/// </summary>
		public bool Synchronize( ICursor sourceCursor , IAxisMapping sourceAxisMapping , ICursorContainer owner , IAxisMapping axisMapping , bool notifyChange )
		{
			// Doesn't support point cursor.
			return false;
		}
		public object Clone()
		{
			throw new NotSupportedException();
		}
		#endregion
		#region IPlotCursor
		public void Render( WriteableBitmap source , IColorTable colorTable , IPlotData plotData , VerticalAxisDir verticalAxisDir , IAxisMapping axisMapping , Visual visual )
		{
			//rendering ontop of visible adorner is not fully supported; some trails may be left behind
			//not thread-safe
			//assumes level and crop has set already when rendering
			if ( source == null ) {
				return;
			}
			if ( colorTable == null ) {
				return;
			}
			if ( plotData == null ) {
				return;
			}
			// Point is range-checked against the size of the original data, while pixel mapping
			// uses the current, possibly cropped, size.
			IPlotData original = plotData.Original;
			if ( original == null ) {
				return;
			}

			int framebufferWidth = source.PixelWidth;
			int framebufferHeight = source.PixelHeight;
            
			int currentHorizontalLength = plotData.HorizontalLength;
			int currentVerticalLength = plotData.VerticalLength;
			int originalHorizontalLength = original.HorizontalLength;
			int originalVerticalLength = original.VerticalLength;

			int framebufferStride = source.BackBufferStride;
			IntPtr framebufferBaseAddress = source.BackBuffer;

			byte alpha = 255;
            // Alpha is shifted into the top byte before the OR, e.g. CursorColor 0x0000FF00
            // becomes 0xFF00FF00.
            uint color = colorTable.CursorColor | (uint)alpha << 24; //combined

			//bounds checking
			if ( Point.X < 0 ) {
				return;
			}
			if ( Point.X > originalHorizontalLength - 1 ) {
				return;
			}
			if ( Point.Y < 0 ) {
				return;
			}
			if ( Point.Y > originalVerticalLength - 1 ) {
				return;
			}
			//cropping factor
			int horizontalStartIndex = 0;
			if ( plotData != null ) {
				// The crop start indices shift the cursor so its position is relative to the first
				// shown column and row.
				plotData.PropertyMap.GetValue( "horizontalStartIndex" , out horizontalStartIndex );
			}
			int verticalStartIndex = 0;
			if ( plotData != null ) {
				plotData.PropertyMap.GetValue( "verticalStartIndex" , out  verticalStartIndex );
			}

			PixelPoint gridPoint = PixelPoint.GetGridPoint( Point.X - horizontalStartIndex , Point.Y - verticalStartIndex , currentHorizontalLength , currentVerticalLength , framebufferWidth , framebufferHeight , true );

			float[] values = null;
			bool callVertical = true;
			bool callHorizontal = true;
			VerticalAxisDir localVerticalAxisDir = VerticalAxisDir.TopDown;
            if (callback != null)
            {
				// With no callback both crosshair lines are drawn and no polyline follows.
				// localVerticalAxisDir only affects the polyline; the crosshair uses the
				// verticalAxisDir argument.
				values = callback.GetValues( Point , new PixelSize( framebufferWidth , framebufferHeight ) , plotData , this , ref callVertical , ref callHorizontal , ref localVerticalAxisDir );
			}
			if ( callVertical ) {
                if ( gridPoint.X >= 0 && gridPoint.X <= framebufferWidth - 1 ) {
					Unsafe.VerticalLine( framebufferBaseAddress , framebufferStride , framebufferHeight , gridPoint.X , color );
				}
			}
			if ( callHorizontal ) {
                if ( gridPoint.Y >= 0 && gridPoint.Y <= framebufferHeight - 1 ) {
					int y = gridPoint.Y;
					// TopDown flips the row, e.g. height 100 and grid row 10 give pixel row 89.
					if ( verticalAxisDir == VerticalAxisDir.TopDown ) {
						y = framebufferHeight - 1 - y;
					}
					Unsafe.HorizontalLine( framebufferBaseAddress , framebufferStride , framebufferWidth , y , color );
				}
			}

			// Without values only the crosshair is drawn.
			if ( values == null ) {
				return;
			}
			//horizontal line that corresponds to the cursor in callback		
			double horizontalFactor = (double)framebufferWidth / (double)currentHorizontalLength;
			double verticalFactor = (double)framebufferHeight / (double)currentVerticalLength;

			//crop
			float lowFactor = 0;
			float highFactor = 1;
			bool shouldCheckBounds = currentHorizontalLength < originalHorizontalLength;
			// With vertical crop, values are shifted and stretched so the shown range fills the
			// height, e.g. original 101 rows, start 20, current 51 rows give lowFactor 0.2 and
			// highFactor 2, so value 0.45 maps to half height.
			if ( currentVerticalLength < originalVerticalLength ) {
				lowFactor = (float)verticalStartIndex / ( originalVerticalLength - 1 );
				highFactor = (float)( originalVerticalLength - 1 ) / (float)( currentVerticalLength - 1 );
				shouldCheckBounds = true;
			}

			// Each pass joins value i to value i+1, starting at the first shown column, and stops
			// once i+1 runs past the end of values.
			for ( int i = horizontalStartIndex; i < originalHorizontalLength - 1; i++ ) {
				//bounds checking
				if ( i + 1 > values.Length - 1 ) {
					break;
				}
				// A NaN at either end leaves a gap in the line.
				if ( float.IsNaN( values[i] ) || float.IsNaN( values[i + 1] ) ) {
					continue;
				}

				//current pixel numbers
				bool brokeBounds = false;
				int x0 = i - horizontalStartIndex;
				// Segment ends sit at column centres, e.g. x0 0 and factor 4 give x1 2 and x2 6.
				int x1 = (int)( ( x0 + 0.5 ) * horizontalFactor );
				int x2 = (int)( ( x0 + 1.5 ) * horizontalFactor );
				// Without crop, value 0 maps to row 0 and value 1 to the last row.
				int y1 = (int)( ( values[i] - lowFactor ) * highFactor * ( framebufferHeight - 1 ) );
				int y2 = (int)( ( values[i + 1] - lowFactor ) * highFactor * ( framebufferHeight - 1 ) );

				//bounds check
				if ( x1 > framebufferWidth - 1 ) {
					x1 = framebufferWidth - 1;
					brokeBounds = true;
				}
				if ( x2 > framebufferWidth - 1 ) {
					x2 = framebufferWidth - 1;
					brokeBounds = true;
				}
				if ( x1 < 0 ) {
					x1 = 0;
					brokeBounds = true;
				}
				if ( x2 < 0 ) {
					x2 = 0;
					brokeBounds = true;
				}
				if ( y1 > framebufferHeight - 1 ) {
					y1 = framebufferHeight - 1;
					brokeBounds = true;
				}
				if ( y2 > framebufferHeight - 1 ) {
					y2 = framebufferHeight - 1;
					brokeBounds = true;
				}
				if ( y1 < 0 ) {
					y1 = 0;
					brokeBounds = true;
				}
				if ( y2 < 0 ) {
					y2 = 0;
					brokeBounds = true;
				}
				//do not render pixels that are cropped
				if ( shouldCheckBounds && brokeBounds ) {
					continue;
				}

				//checking is done
				if ( localVerticalAxisDir == VerticalAxisDir.TopDown ) {
					y1 = framebufferHeight - 1 - y1;
					y2 = framebufferHeight - 1 - y2;
				}

				Unsafe.LineTo( framebufferBaseAddress , framebufferStride , x1 , y1 , x2 , y2 , color );

            }
		}
		#endregion
		#region IInteractiveCursor
		/// <summary>
		/// Only an ICallback2 can move the cursor. A null position, or the same point, returns
		/// false.
		/// </summary>
		public bool Move( CursorMoveDirection direction , int step , IPlotData plotData , PixelSize pixelSize , ICursorContainer owner , bool notifyChange )
		{
			ICallback2 localCallback = callback as ICallback2;
			if ( localCallback == null ) {
				return false;
			}
			PixelPoint? nextPosition = localCallback.GetNextCursorPosition( direction , step , plotData , pixelSize , this );
			if ( nextPosition == null ) {
				return false;
			}
			return SetPoint( (PixelPoint)nextPosition , owner , notifyChange );
        }
        #endregion
        #region ICursor2
        public bool IsAdornerVisible
		{
			get {
				return false;
			}
		}
		/// <summary>
		/// Adorner visibility cannot be changed; the request is ignored and false is returned.
		/// </summary>
		public bool SetIsAdornerVisible( bool visible , ICursorContainer owner , bool notifyChange )
		{
			return false;
		}		
		#endregion
		#region IPointCursor
		public bool IsVisible
		{
			get {
				return true;
			}
		}
		/// <summary>
		/// The cursor is always visible; the request is ignored.
		/// </summary>
		public bool SetIsVisible( bool visible , ICursorContainer owner , bool notifyChange )
		{
			return false;
		}
		public PixelPoint Point
		{
			get {
				return point;
			}
		}
		/// <summary>
		/// Setting an equal point returns false and sends no notification. Otherwise the point is
		/// stored, and the owner is told only if it implements ICursorContainerInternal.
		/// </summary>
		public bool SetPoint( PixelPoint point , ICursorContainer owner , bool notifyChange )
		{
			if ( this.point.Equals( point ) ) {
				return false;
			}
			this.point = point;
			ICursorContainerInternal internalOwner = owner as ICursorContainerInternal;
			if ( internalOwner != null ) {
				internalOwner.OnCursorPositionChanged( this , notifyChange , false );
			}
			return true;
		}
		#endregion
		public ICallback Callback
		{
			get {
				return callback;
			}
		}
        /// <summary>
        /// Steps the cursor's point one way, with Up lowering y, then clamps it to the plot data.
        /// For example, x 2 moved Left by 5 gives -3, which is clamped to 0. Any other direction
        /// value leaves the point unchanged apart from clamping.
        /// </summary>
        public static PixelPoint? GetNextCursorPosition( CursorMoveDirection direction , int step , IPlotData plotData , PixelSize pixelSize , ICallbackCursor cursor )
        {
            if ( cursor == null ) {
				return null;
			}
			if ( plotData == null ) {
				return null;
			}
			int x = cursor.Point.X;
			int y = cursor.Point.Y;

			switch ( direction ) {
				case CursorMoveDirection.Left:		x -= step; break;
				case CursorMoveDirection.Right:		x += step; break;
				case CursorMoveDirection.Up:		y -= step; break;
				case CursorMoveDirection.Down:		y += step; break;
			}

			int horizontalLength = plotData.HorizontalLength;
			int verticalLength = plotData.VerticalLength;
			if ( x < 0 ) {
				x = 0;
			}
			if ( x > horizontalLength - 1 ) {
				x = horizontalLength - 1;
			}
			if ( y < 0 ) {
				y = 0;
			}
			if ( y > verticalLength - 1 ) {
				y = verticalLength - 1;
			}
            return new PixelPoint(x, y);
        }

    }
}
