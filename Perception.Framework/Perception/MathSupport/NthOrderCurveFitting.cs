using System;

namespace Perception.MathSupport
{
    /// <summary>Least-squares fit of a polynomial of the given order through points.</summary>
    public static class NthOrderCurveFitting
    {
        /// <summary>
        /// Fits y = a0*x^n + ... + an through the points (row 0 holds x, row 1 y). The coefficients come highest
        /// power first; null when there are fewer points than coefficients or the system is singular.
        /// </summary>
        public static void Execute(int order, double[,] points, out double[] coefficients)
        {
            coefficients = null;
            int count = points.GetLength(1);
            int size = order + 1;
            if (order < 0 || count < size)
                return;
            // Normal equations: sum x^(i+j) * c_j = sum x^i * y, c_j the coefficient of x^j.
            var matrix = new double[size, size + 1];
            for (int k = 0; k < count; k++)
            {
                double x = points[0, k], y = points[1, k];
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < size; j++)
                        matrix[i, j] += Math.Pow(x, i + j);
                    matrix[i, size] += Math.Pow(x, i) * y;
                }
            }
            for (int col = 0; col < size; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < size; row++)
                    if (Math.Abs(matrix[row, col]) > Math.Abs(matrix[pivot, col]))
                        pivot = row;
                if (Math.Abs(matrix[pivot, col]) < 1e-300)
                    return;
                for (int j = 0; j <= size; j++)
                {
                    double swap = matrix[col, j];
                    matrix[col, j] = matrix[pivot, j];
                    matrix[pivot, j] = swap;
                }
                for (int row = 0; row < size; row++)
                {
                    if (row == col)
                        continue;
                    double factor = matrix[row, col] / matrix[col, col];
                    for (int j = col; j <= size; j++)
                        matrix[row, j] -= factor * matrix[col, j];
                }
            }
            coefficients = new double[size];
            for (int i = 0; i < size; i++)
                coefficients[size - 1 - i] = matrix[i, size] / matrix[i, i];
        }
    }
}
