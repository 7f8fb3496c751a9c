/*
 * An immutable pair of integer indices with value equality, which the plot uses for the data index
 * pair under the mouse.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// Represents a pair of integer indices (horizontal, vertical).
    /// </summary>
    public struct Int32Point : IEquatable<Int32Point>
    {
        private readonly int x;
        private readonly int y;

        public Int32Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X { get { return this.x; } }

        public int Y { get { return this.y; } }

        /// <summary>
        /// Same value as default(Int32Point); Undefined uses int.MinValue instead, so (0, 0) stays
        /// a usable index pair.
        /// </summary>
        public static Int32Point Empty { get { return new Int32Point(0, 0); } }

        /// <summary>
        /// A point no index pair can have.
        /// </summary>
        public static Int32Point Undefined { get { return new Int32Point(int.MinValue, int.MinValue); } }

        public bool Equals(Int32Point other)
        {
            return this.x == other.x && this.y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is Int32Point && Equals((Int32Point)obj);
        }

        public override int GetHashCode()
        {
            // Puts y into the upper bits: (3, 2) gives 3 ^ 131072 = 131075; equal points always
            // give equal codes, since Equals compares both fields.
            return this.x ^ (this.y << 16);
        }

        public static bool operator ==(Int32Point a, Int32Point b) { return a.Equals(b); }

        public static bool operator !=(Int32Point a, Int32Point b) { return !a.Equals(b); }

        public override string ToString()
        {
            return string.Format("{0},{1}", this.x, this.y);
        }
    }
}
