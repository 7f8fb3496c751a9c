/*
 * Exposes fixed multipliers for each distribution shape, each computed once when the type loads: 1
 * for normal, 1/√2 for U-shape, 1/√3 for rectangular and 1/√6 for triangular.
 */
namespace Perception.Sheets.MU
{
   public class Distribution
   {
      private static readonly double _normal = 1;
      public static double Normal { get { return _normal;  } }

      private static readonly double _ushape = 1 / System.Math.Sqrt(2);
      public static double Ushape { get { return _ushape; } }

      private static readonly double _rectangular = 1 / System.Math.Sqrt(3);
      public static double Rectangular { get { return _rectangular; } }

      private static readonly double _triangular = 1 / System.Math.Sqrt(6);
      public static double Triangular { get { return _triangular; } }
   }
}
