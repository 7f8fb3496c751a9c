/*
 * Draws formatted text at a point, rotating it about that same point when an angle is given.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Draws formatted text, optionally turned about its top-left point.
    /// </summary>
    public static class DrawingContextHelper
    {
        public static void DrawText(DrawingContext drawingContext, FormattedText text, double x, double y, double angle = 0.0)
        {
            if (text == null)
                return;
            // Unrotated text skips pushing and popping a transform.
            if (angle == 0.0)
            {
                drawingContext.DrawText(text, new Point(x, y));
                return;
            }
            // The rotation centre is (x, y), so the text's top-left corner stays put; an angle of
            // -90 makes the text run upward from there.
            drawingContext.PushTransform(new RotateTransform(angle, x, y));
            drawingContext.DrawText(text, new Point(x, y));
            // Pop removes the rotation, so later drawing on the same context is not turned.
            drawingContext.Pop();
        }
    }
}
