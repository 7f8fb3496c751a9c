/*
 * Draws one data series as a vertical curve into a bitmap layer, with the sample index running
 * down the height and the value running across the width, plus a horizontal cursor line, and draws
 * a quarter grid into a separate layer. RenderGraph takes the first series from GetDataOrEmpty,
 * maps each pair of neighbouring samples to pixels, mirrors them according to the two axis
 * directions, and draws line segments straight into the bitmap's back buffer inside a
 * WriteableBitmapLock scope. Changing either axis direction redraws the curve at once.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class VerticalGraph : Graph
    {
        static VerticalGraph()
        {
            // Makes WPF look up the default style keyed by VerticalGraph instead of the base
            // class's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VerticalGraph), new FrameworkPropertyMetadata(typeof(VerticalGraph)));
        }
        private VerticalAxisDir verticalAxisDir;
        /// <summary>
        /// Defaults to RightToLeft, which mirrors the already inverted 1 - value coordinate; the
        /// vertical direction starts at its enum's default value.
        /// </summary>
        private HorizontalAxisDir horizontalAxisDir = HorizontalAxisDir.RightToLeft;

        public VerticalGraph()
        {
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new VerticalGraphAutomationPeer(this);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the vertical axis is directed 
        /// "top to bottom" or "bottom to top".
        /// </summary>
        /// <value>The vertical axis direction.</value>
        public VerticalAxisDir VerticalAxisDir
        {
            get { return verticalAxisDir; }
            set 
            {
                // An unchanged value skips the redraw; a new value redraws only the curve layer,
                // not the grid.
                if( verticalAxisDir == value )
                    return;

                verticalAxisDir = value;
                RenderGraph();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the horizontal axis is directed 
        /// "left to right" or "right to left".
        /// </summary>
        /// <value>The horizontal axis direction.</value>
        public HorizontalAxisDir HorizontalAxisDir
        {
            get { return horizontalAxisDir; }
            set 
            {
                if( horizontalAxisDir == value )
                    return;

                horizontalAxisDir = value;
                RenderGraph();
            }
        }

        protected override void RenderGraph()
        {
            // Only the first series is drawn; with no data, gd is null and the cleared bitmap ends
            // up with neither curve nor cursor.
            IGraphData gd = GetDataOrEmpty().FirstOrDefault();

            WriteableBitmap bitmap = GetBitmapLayer( GraphImageLayer.Graph );
            // With no bitmap for the graph layer there is nothing to draw into, so the method
            // returns before clearing anything.
            if( bitmap == null )
                return;

            int bmpWidth  = bitmap.PixelWidth;
            int bmpHeight = bitmap.PixelHeight;

            using( new WriteableBitmapLock( bitmap ) )
            {
                WriteableBitmapHelper.Clear( bitmap );

                int stride   = bitmap.BackBufferStride;
                IntPtr pBits = bitmap.BackBuffer;

                // устанавливаем alpha-плоскость в контрольную непрозрачность
                byte curveAlpha = (byte)(CurveOpacity * 255);
                byte cursorAlpha = (byte)(CursorOpacity * 255);

                // Opacity is scaled to a byte and put in the top 8 bits as alpha, e.g. an opacity
                // of 0.5 gives alpha 127.
                uint curveColor = ColorManager.GetIntColor( Colors.Curve ) | ((uint)curveAlpha << 24);
                uint cursorColor = ColorManager.GetIntColor( Colors.Cursor ) | ((uint)cursorAlpha << 24);

                if( gd != null && gd.Length > 0 )
                {
                    // Each sample gets an equal band of rows, e.g. a 100-row bitmap and 10 samples
                    // give an xStep of 10.
                    double xStep = (double)bmpHeight / (double)gd.Length;
                    // рисуем саму кривую
                    for( int i = 0; i < gd.Length - 1; i++ )
                    {
                        // координаты на графике, которые хотим замаппить на экран
                        double x1 = Normalize.Validate( 1.0f - gd[ i ] );
                        // Each sample is paired with the next, so a series of a single sample
                        // draws no curve segment.
                        double x2 = Normalize.Validate( 1.0f - gd[ i + 1 ] );
                        // Points sit at band centres: with xStep 10 on 100 rows, sample 0 gives
                        // 0.05 and sample 1 gives 0.15 before Normalize.Validate, which become
                        // rows 4 and 14 after scaling by 99.
                        double y1 = Normalize.Validate( (i + 0.5) * xStep / bmpHeight );
                        double y2 = Normalize.Validate( (i + 1.5) * xStep / bmpHeight );

                        // отмапим точки на экран
                        int pX1 = (int)(x1 * (bmpWidth-1));
                        // A validated x of 0.75 on a 101-pixel-wide bitmap lands on column 75;
                        // scaling by size minus one puts 1.0 on the last pixel rather than past
                        // it.
                        int pX2 = (int)(x2 * (bmpWidth-1));
                        int pY1 = (int)(y1 * (bmpHeight-1));
                        int pY2 = (int)(y2 * (bmpHeight-1));

                        // при отрисовке может возникнуть необходимость исказить набор координат. 
                        // делаем это тут
                        if( verticalAxisDir == VerticalAxisDir.BottomToTop )
                        {
                            // Mirroring about the last row or column keeps in-range coordinates in
                            // range, e.g. column 75 becomes 25 at width 101.
                            pY1 = bmpHeight - 1 - pY1;
                            pY2 = bmpHeight - 1 - pY2;
                        }

                        if( horizontalAxisDir == HorizontalAxisDir.RightToLeft )
                        {
                            pX1 = bmpWidth - 1 - pX1;
                            pX2 = bmpWidth - 1 - pX2;
                        }

                        // рисуем сегмент, если он не выходит за границу.
                        // draw segmen if it does not looks out of the boarder.
                        if( pX1 >= 0 && pX1 <= bmpWidth - 1 &&
                            pY1 >= 0 && pY1 <= bmpHeight - 1 &&
                            pX2 >= 0 && pX2 <= bmpWidth - 1 &&
                            pY2 >= 0 && pY2 <= bmpHeight - 1 )
                        {
                            // A segment with any endpoint outside the bitmap is dropped whole, not
                            // clipped.
                            Unsafe.LineTo( pBits, stride, pX1, pY1, pX2, pY2, curveColor );
                        }
                    }

                    // рисуем курсор. Он может быть за границами диапазона. 
                    // Это значит, что его не нужно рисовать
                    if( gd.Cursor >= 0 && gd.Cursor <= gd.Length - 1 )
                    {
                        // The cursor row uses the band centre without the size-minus-one scaling:
                        // with xStep 10, cursor 3 gives row 35, or 64 after the BottomToTop flip
                        // on 100 rows. The horizontal direction is not applied because the line
                        // spans the whole width.
                        int curPos = (int)((gd.Cursor + 0.5) * xStep);
                        if( verticalAxisDir == VerticalAxisDir.BottomToTop )
                        {
                            curPos = bmpHeight - 1 - curPos;
                        }
                        Unsafe.HorizontalLine( pBits, stride, bmpWidth, curPos, cursorColor );
                    }
                }
            }// using
        }

        protected override void RenderGrid()
        {
            WriteableBitmap bitmap = GetBitmapLayer( GraphImageLayer.Grid );
            if( bitmap == null )
                return;

            int bmpWidth  = bitmap.PixelWidth;
            int bmpHeight = bitmap.PixelHeight;

            using( new WriteableBitmapLock( bitmap ) )
            {
                int stride   = bitmap.BackBufferStride;
                IntPtr pBits = bitmap.BackBuffer;

                // Unlike the curve colour, the grid's opacity is handed to ColorManager instead of
                // being merged in here.
                uint gridColor = ColorManager.GetIntColor( Colors.Grid, GridOpacity );

                //  0   1   2   3   4
                // |---|---|---|---|---|
                Unsafe.VerticalLine( pBits, stride, bmpHeight, 0 * (bmpWidth - 1) / 4, gridColor );
                // Integer division places the five lines on quarter marks, e.g. columns 0, 25, 50,
                // 75 and 100 for a 101-pixel width, so the last line falls on the final pixel.
                Unsafe.VerticalLine( pBits, stride, bmpHeight, 1 * (bmpWidth - 1) / 4, gridColor );
                Unsafe.VerticalLine( pBits, stride, bmpHeight, 2 * (bmpWidth - 1) / 4, gridColor );
                Unsafe.VerticalLine( pBits, stride, bmpHeight, 3 * (bmpWidth - 1) / 4, gridColor );
                Unsafe.VerticalLine( pBits, stride, bmpHeight, 4 * (bmpWidth - 1) / 4, gridColor );

                // Rows use the same quarter spacing over the height.
                Unsafe.HorizontalLine( pBits, stride, bmpWidth, 0 * (bmpHeight - 1) / 4, gridColor );
                Unsafe.HorizontalLine( pBits, stride, bmpWidth, 1 * (bmpHeight - 1) / 4, gridColor );
                Unsafe.HorizontalLine( pBits, stride, bmpWidth, 2 * (bmpHeight - 1) / 4, gridColor );
                Unsafe.HorizontalLine( pBits, stride, bmpWidth, 3 * (bmpHeight - 1) / 4, gridColor );
                Unsafe.HorizontalLine( pBits, stride, bmpWidth, 4 * (bmpHeight - 1) / 4, gridColor );
            }
        }
    }
}
