namespace PRIROLOR.Platform.Presentation.Contour
{
    using System.Windows.Media;

    /// <summary>
    /// The colours of a graph: background, grid, cursor, curves, fill, grippers and the palette of
    /// overlay curves. Immutable: changes make a new object.
    /// </summary>
    public class GraphColors
    {
        public GraphColors(Color background, Color grid, Color cursor, Color curve, Color referenceCurve, Color overlayMask, Color fill, Color gripper, Color gripperFill, Color[] overlays)
        {
            this.Background = background;
            this.Grid = grid;
            this.Cursor = cursor;
            this.Curve = curve;
            this.ReferenceCurve = referenceCurve;
            this.OverlayMask = overlayMask;
            this.Fill = fill;
            this.Gripper = gripper;
            this.GripperFill = gripperFill;
            this.Overlays = overlays ?? new Color[0];
        }

        /// <summary>
        /// A copy of table with the curve, fill and overlays that are given (not null) replaced.
        /// </summary>
        public GraphColors(GraphColors table, Color? curve, Color? fill, Color[] overlays)
            : this(table.Background, table.Grid, table.Cursor, curve ?? table.Curve, table.ReferenceCurve, table.OverlayMask, fill ?? table.Fill, table.Gripper, table.GripperFill, overlays ?? table.Overlays)
        {
        }

        public Color Background { get; private set; }

        public Color Grid { get; private set; }

        public Color Cursor { get; private set; }

        public Color Curve { get; private set; }

        public Color ReferenceCurve { get; private set; }

        public Color OverlayMask { get; private set; }

        public Color Fill { get; private set; }

        public Color Gripper { get; private set; }

        public Color GripperFill { get; private set; }

        public Color[] Overlays { get; private set; }

        /// <summary>
        /// The overlay palette colour for the index, repeating when the index passes the palette's
        /// end; the curve colour when there is no palette.
        /// </summary>
        public Color GetOverlayColor(int index)
        {
            if (this.Overlays.Length == 0 || index < 0)
                return this.Curve;
            return this.Overlays[index % this.Overlays.Length];
        }

        /// <summary>
        /// The colour of the index-th curve: the first is the curve colour, the following ones
        /// take the overlay palette.
        /// </summary>
        public Color GetGraphColor(int index)
        {
            return index <= 0 ? this.Curve : GetOverlayColor(index - 1);
        }

        /// <summary>
        /// The colour the data asks for itself (GraphColor in its property map), if any.
        /// </summary>
        public bool GetGraphColor(IGraphData data, out Color color)
        {
            color = this.Curve;
            return data != null && data.PropertyMap != null && data.PropertyMap.GetValue<Color>(PropertyMap.GraphColor, out color);
        }
    }
}
