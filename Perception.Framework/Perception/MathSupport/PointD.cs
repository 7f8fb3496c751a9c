/*
 * A value type with two double coordinates, X and Y; both can be changed after construction.
 */
namespace Perception.MathSupport
{
    /// <summary>A point with double coordinates.</summary>
    public struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}
