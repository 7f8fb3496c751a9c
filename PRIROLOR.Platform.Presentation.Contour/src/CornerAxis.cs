/*
 * CornerAxis draws a small corner mark in the top-right of its area: a vertical line down the
 * right edge and a horizontal line along the top. Both are Axis.tickmarkSize device pixels long,
 * converted to WPF units through Screen.GetWPFSize, and that is also the size it asks for. The pen
 * is cached and rebuilt after TickColor changes.
 */
using System.Windows.Media;
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
	//
	// Summary:
	//     An ornament that can be inserted a corner of containing control to add axis-like corner to the control.
	public class CornerAxis : FrameworkElement
	{
		//tickpen表示tick本身和右侧borderline的颜色
		public static DependencyProperty TickColorProperty =
			DependencyProperty.Register( "TickColor" , typeof( Color ) , typeof( CornerAxis ) , new PropertyMetadata( Colors.Black , OnTickColorChanged ) );

		static CornerAxis()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( CornerAxis ) , new FrameworkPropertyMetadata( typeof( CornerAxis ) ) );
		}
		public Color TickColor
		{
			get {
				return (Color)GetValue( TickColorProperty );
			}
			set {
				SetValue( TickColorProperty , value );
			}
		}
		/// <summary>
		/// Dropping the cached pen makes the next render build one with the new color.
		/// </summary>
		private static void OnTickColorChanged( DependencyObject d , DependencyPropertyChangedEventArgs e )
		{
			CornerAxis ca = d as CornerAxis;
			if ( ca == null )
				return;
			ca.tickPen = null;
			ca.InvalidateVisual();
		}
		public CornerAxis()
		{
			VerticalAlignment = VerticalAlignment.Top;
			HorizontalAlignment = HorizontalAlignment.Right;
			// Aliased edges keep the one-pixel lines crisp instead of blurred over two pixels.
			RenderOptions.SetEdgeMode( this , EdgeMode.Aliased );
		}
		private Pen tickPen;
		protected override void OnRender( DrawingContext drawingContext )
		{
		    base.OnRender(drawingContext);
			// A NaN or non-positive size skips drawing.
			if ( double.IsNaN( ActualHeight ) ) {
				return;
			}
			if ( double.IsNaN( ActualHeight ) ) {
					return;
			}
			if ( ActualWidth <= 0 ) {
				return;
			}
			if ( ActualHeight <= 0 ) {
				return;
			}
			Rect r = new Rect( 0 , 0 , ActualWidth , ActualHeight );
            // The size of one device pixel in WPF units sets the pen width, so lines stay one
            // pixel wide at any DPI.
            Size size = Screen.GetWPFSize(1, 1, this);
            if (tickPen == null)
            {
                tickPen = new Pen(new SolidColorBrush(TickColor), size.Width);    
            }
			double fTickMarkLength = Axis.tickmarkSize * size.Width;
			//竖直borderline
			DrawingContextGuided.DrawVerticalLine( drawingContext , tickPen , r.Right - 1 , r.Top , r.Top + 1 + fTickMarkLength );
			//横直borderline
			DrawingContextGuided.DrawHorizontalLine( drawingContext , tickPen , r.Right - 1 - fTickMarkLength , r.Right - 1 , r.Top );
		}
		/// <summary>
		/// Asks for a square of tickmarkSize device pixels, regardless of the space offered.
		/// </summary>
		protected override Size MeasureOverride( Size availableSize )
		{
			return Screen.GetWPFSize(Axis.tickmarkSize, Axis.tickmarkSize, this);
		}
	}
}
