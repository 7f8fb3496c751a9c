namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Clips drawing to an element's bounds while it lives: pushes the clip when made, pops it
    /// when disposed (use it in a using block).
    /// </summary>
    public sealed class DrawingContextClipRegion : IDisposable
    {
        private DrawingContext drawingContext;

        public DrawingContextClipRegion(DrawingContext drawingContext, FrameworkElement element)
        {
            this.drawingContext = drawingContext;
            drawingContext.PushClip(GeometryBuilder.CreateRectangle(element.ActualWidth, element.ActualHeight));
        }

        public void Dispose()
        {
            if (this.drawingContext == null)
                return;
            this.drawingContext.Pop();
            this.drawingContext = null;
        }
    }
}
