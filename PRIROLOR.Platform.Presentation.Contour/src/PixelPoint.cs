namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Represents a point in pixel (or data index) units.
    /// </summary>
    public struct PixelPoint : IEquatable<PixelPoint>
    {
        private readonly int x;
        private readonly int y;

        public PixelPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X { get { return this.x; } }

        public int Y { get { return this.y; } }

        public static PixelPoint Empty { get { return new PixelPoint(0, 0); } }

        /// <summary>
        /// A point no data index or pixel can have.
        /// </summary>
        public static PixelPoint Undefined { get { return new PixelPoint(int.MinValue, int.MinValue); } }

        public bool IsUndefined { get { return this == Undefined; } }

        /// <summary>
        /// Maps a data index pair of a grid of dataWidth x dataHeight cells onto a frame of
        /// pixelWidth x pixelHeight pixels. With center set the point lies in the middle of the
        /// cell's pixels, else at its first pixel. A zero data length maps to pixel 0.
        /// </summary>
        public static PixelPoint GetGridPoint(int x, int y, int dataWidth, int dataHeight, int pixelWidth, int pixelHeight, bool center = false)
        {
            return new PixelPoint(GetGridIndex(x, dataWidth, pixelWidth, center), GetGridIndex(y, dataHeight, pixelHeight, center));
        }

        private static int GetGridIndex(int index, int dataLength, int pixelLength, bool center)
        {
            if (dataLength <= 0)
                return 0;
            double cell = (double)pixelLength / dataLength;
            return (int)Math.Floor(index * cell + (center ? cell / 2 : 0));
        }

        public Int32Point ToInt32Point()
        {
            return new Int32Point(this.x, this.y);
        }

        public bool Equals(PixelPoint other)
        {
            return this.x == other.x && this.y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is PixelPoint && Equals((PixelPoint)obj);
        }

        public override int GetHashCode()
        {
            return this.x ^ (this.y << 16);
        }

        public static bool operator ==(PixelPoint a, PixelPoint b) { return a.Equals(b); }

        public static bool operator !=(PixelPoint a, PixelPoint b) { return !a.Equals(b); }

        public override string ToString()
        {
            return string.Format("{0},{1}", this.x, this.y);
        }
    }
}
