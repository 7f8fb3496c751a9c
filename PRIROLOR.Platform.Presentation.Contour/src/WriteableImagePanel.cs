/*
 * Lays out children as overlaid layers that all share one rectangle. Measuring first lets every
 * WriteableImage child pre-measure against the available size, then measures all children and
 * reports the largest width and height seen. Arranging gives each child the full final rect, so
 * the layers stay aligned on top of each other.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class WriteableImagePanel : Panel
    {
        static WriteableImagePanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof( WriteableImagePanel ), new FrameworkPropertyMetadata( typeof( WriteableImagePanel ) ) );
        }

        public WriteableImagePanel()
        {
            Focusable = false;
            UseLayoutRounding = true;

            // Для "моментального" ресайза WriteableImage 
            // мы меняем не только размер нижней в графике WriteableImage, но и остальных. 
            // Так можно не ожидать перерисовки каждого слоя картинки при изменении размера 
            // графика. Но для устранения артефактов выравнивания необходимо указать, 
            // что панель хочет занять все свободное место
            HorizontalAlignment = HorizontalAlignment.Stretch;
        }

        public WriteableImage GetImage( int index )
        {
            // Returns null for an empty panel, for an index past the end, or for a child that is
            // not a WriteableImage.
            if( Children.Count == 0 )
                return null;

            if( index > Children.Count - 1 )
                return null;

            return Children[ index ] as WriteableImage;
        }

        protected override Size MeasureOverride( Size availableSize )
        {
            foreach( UIElement c in Children )
            {
                WriteableImage w = c as WriteableImage;

                // PreMeasure runs on every WriteableImage child before any child's Measure call.
                if( w != null )
                    w.PreMeasure( availableSize );
            }

            foreach( UIElement c in Children )
            {
                c.Measure( availableSize );
            }

            double maxWidth = 0;
            double maxHeight = 0;

            foreach( UIElement c in Children )
            {
                if( c.DesiredSize.Width > maxWidth )
                    maxWidth = c.DesiredSize.Width;

                if( c.DesiredSize.Height > maxHeight )
                    maxHeight = c.DesiredSize.Height;
            }

            Size result = new Size( maxWidth, maxHeight );

            // The base result is discarded, and the panel reports the largest child extents, e.g.
            // children of 100x40 and 80x60 give 100x60.
            base.MeasureOverride( result );

            return result;
        }

        protected override Size ArrangeOverride( Size finalSize )
        {
            Rect rc = new Rect( 0, 0, finalSize.Width, finalSize.Height );

            foreach( UIElement c in Children )
            {
                // Every child gets the same rect at the origin, so all the layers overlap exactly.
                c.Arrange( rc );
            }

            return finalSize;
        }
    }
}
