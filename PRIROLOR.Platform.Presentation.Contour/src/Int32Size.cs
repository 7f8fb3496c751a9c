/*
 * Immutable pair of integer width and height with helpers for area, emptiness and growth; Inflate
 * returns a new value rather than changing this one, and a size counts as empty when either side
 * is zero.
 */
using System.Diagnostics;
namespace PRIROLOR.Platform.Presentation.Contour
{
    [DebuggerDisplay("Width = {Width}, Height = {Height}")]
    public struct Int32Size
    {
        public Int32Size(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public int Area => Width * Height;

        public Int32Size Inflate(int x, int y)
        {
            return new Int32Size(Width + x, Height + y);
        }

        public bool IsEmpty => Width == 0 || Height == 0;

        public static Int32Size Empty => new Int32Size(0, 0);

        private static bool Equals(Int32Size x, Int32Size y)
        {
            return x.Width == y.Width && x.Height == y.Height;
        }

        public override string ToString()
        {
            // base.ToString() on a struct gives the type's full name, so the text is that name
            // followed by a part such as (3x4).
            return $"{base.ToString()} ({Width}x{Height})";
        }
    }
}
