/*
 * An immutable rectangle in normalized units with value equality. Right and Bottom are worked out
 * from origin and size on each read rather than stored, so they always agree with the four fields.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// A rectangle in normalized (logical) units, where 0..1 spans the plot area.
    /// </summary>
    public struct LogicalRect : IEquatable<LogicalRect>
    {
        private readonly double x;
        private readonly double y;
        private readonly double width;
        private readonly double height;

        public LogicalRect(double x, double y, double width, double height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public double X { get { return this.x; } }

        public double Y { get { return this.y; } }

        public double Width { get { return this.width; } }

        public double Height { get { return this.height; } }

        public double Left { get { return this.x; } }

        public double Top { get { return this.y; } }

        public double Right { get { return this.x + this.width; } }

        public double Bottom { get { return this.y + this.height; } }

        public static LogicalRect Empty { get { return new LogicalRect(0, 0, 0, 0); } }

        /// <summary>
        /// A zero or negative width or height counts as empty, so both Empty and (0.2, 0.2, -0.1,
        /// 0.5) report true; a NaN size alone does not.
        /// </summary>
        public bool IsEmpty { get { return this.width <= 0 || this.height <= 0; } }

        public bool Equals(LogicalRect other)
        {
            return this.x == other.x && this.y == other.y && this.width == other.width && this.height == other.height;
        }

        public override bool Equals(object obj)
        {
            return obj is LogicalRect && Equals((LogicalRect)obj);
        }

        public override int GetHashCode()
        {
            // XOR of the four field hashes, so rectangles that compare equal give equal codes.
            return this.x.GetHashCode() ^ this.y.GetHashCode() ^ this.width.GetHashCode() ^ this.height.GetHashCode();
        }

        public static bool operator ==(LogicalRect a, LogicalRect b) { return a.Equals(b); }

        public static bool operator !=(LogicalRect a, LogicalRect b) { return !a.Equals(b); }
    }
}
