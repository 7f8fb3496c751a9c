namespace Perception.Filtering
{
    /// <summary>
    /// Coefficients of one section of at most second order, (b0 + b1 x + b2 x^2) / (a0 + a1 x + a2 x^2):
    /// in the s-domain x is s, in the z-domain x is z^-1. order is 0, 1 or 2.
    /// </summary>
    public struct FilterCoeffs
    {
        public double a0;
        public double a1;
        public double a2;
        public double b0;
        public double b1;
        public double b2;
        public int order;
    }
}
