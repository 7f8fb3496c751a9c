namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Builds frozen geometries.
    /// </summary>
    public static class GeometryBuilder
    {
        public static Geometry CreateRectangle(Rect rect)
        {
            var geometry = new RectangleGeometry(rect);
            geometry.Freeze();
            return geometry;
        }

        /// <summary>
        /// A rectangle from (0, 0) of the given size; negative sizes count as 0.
        /// </summary>
        public static Geometry CreateRectangle(double width, double height)
        {
            return CreateRectangle(new Rect(0, 0, System.Math.Max(0, width), System.Math.Max(0, height)));
        }
    }
}
