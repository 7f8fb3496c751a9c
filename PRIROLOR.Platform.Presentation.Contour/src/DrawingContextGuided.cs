namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Draws horizontal and vertical lines snapped to device pixels, so that one-pixel lines stay
    /// sharp: guidelines are pushed on the pen's half width around the line.
    /// </summary>
    public static class DrawingContextGuided
    {
        public static void DrawHorizontalLine(DrawingContext drawingContext, Pen pen, double x1, double x2, double y)
        {
            double half = pen.Thickness / 2;
            var guidelines = new GuidelineSet();
            guidelines.GuidelinesY.Add(y + half);
            drawingContext.PushGuidelineSet(guidelines);
            drawingContext.DrawLine(pen, new Point(x1, y), new Point(x2, y));
            drawingContext.Pop();
        }

        public static void DrawVerticalLine(DrawingContext drawingContext, Pen pen, double x, double y1, double y2)
        {
            double half = pen.Thickness / 2;
            var guidelines = new GuidelineSet();
            guidelines.GuidelinesX.Add(x + half);
            drawingContext.PushGuidelineSet(guidelines);
            drawingContext.DrawLine(pen, new Point(x, y1), new Point(x, y2));
            drawingContext.Pop();
        }
    }
}
