// Stand-in for the compiled MATLAB component PerceptionMATLABNative: class MatlabPlotter (MatlabPlotter.m built
// for .NET, run by the MATLAB Compiler Runtime). No MATLAB is here, so it draws the iso-line map itself, in plain
// C#, from the points it is given: the value between the points by inverse distance weighting inside the points'
// convex hull (the real component grids them with MATLAB's "linear" method), coloured through the colour bar over
// the z range, black pixels where an iso-line level is crossed, the data points as small black squares. It opens
// no MATLAB window and writes no axes, tick or label text (labels, label lines and decimals are taken and unused).
// Each method returns what the real one does: [0] the PNG file bytes as an n×1 byte matrix, [1] a 1×1 flag that is
// 1 when the points span no area (not enough spread for a map), [2] the colour bar used (the given one, else 256
// rows of "jet").
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace PerceptionMATLABNative
{
    public class MatlabPlotter
    {
        public object[] eDriveContour(int numArgsOut, int showWindow, string method,
            double[] x, double[] y, double[] z, int width, int height,
            string labelX, string labelY, string labelZ, int pointsEnabled,
            double xMin, double xMax, double yMin, double yMax, double zMin, double zMax,
            int isoLinesAutomatic, int isoLinesFixed, int isoLinesDistance,
            int fixedIsoLines, double distanceIsoLines, int useLabelLinesNaN,
            int labelLines, int decimalsInLabels, int spaceBetweenLabels, double[,] colorbar)
        {
            CheckLimits(xMin, xMax, yMin, yMax);
            List<PointF> hull = Hull(x, y);
            double[] values = Grid(x, y, z, hull, width, height, xMin, xMax, yMin, yMax);
            byte[,] image = Render(values, width, height, zMin, zMax,
                isoLinesAutomatic, isoLinesFixed, isoLinesDistance, fixedIsoLines, distanceIsoLines, ref colorbar,
                pointsEnabled != 0 ? x : null, y, xMin, xMax, yMin, yMax);
            return new object[] { image, new double[,] { { hull.Count < 3 ? 1 : 0 } }, colorbar };
        }

        /// <summary>
        /// The map of the first data set minus the second, where both sets have points around.
        /// </summary>
        public object[] eDriveContourDiff(int numArgsOut, int showWindow, string method,
            double[] x1, double[] y1, double[] z1, double[] x2, double[] y2, double[] z2, int width, int height,
            string labelX, string labelY, string labelZ,
            double xMin, double xMax, double yMin, double yMax, int useFixedZ, double zMin, double zMax,
            int isoLinesAutomatic, int isoLinesFixed, int isoLinesDistance,
            int fixedIsoLines, double distanceIsoLines, int useLabelLinesNaN,
            int labelLines, int decimalsInLabels, int spaceBetweenLabels, double[,] colorbar)
        {
            CheckLimits(xMin, xMax, yMin, yMax);
            List<PointF> hull1 = Hull(x1, y1);
            List<PointF> hull2 = Hull(x2, y2);
            double[] values = Grid(x1, y1, z1, hull1, width, height, xMin, xMax, yMin, yMax);
            double[] second = Grid(x2, y2, z2, hull2, width, height, xMin, xMax, yMin, yMax);
            for (int i = 0; i < values.Length; i++)
                values[i] -= second[i];

            if (useFixedZ == 0)
            {
                double[] known = values.Where(v => !double.IsNaN(v)).ToArray();
                zMin = known.Length > 0 ? known.Min() : 0;
                zMax = known.Length > 0 ? known.Max() : 0;
            }
            if (zMin == zMax)
                zMax = zMin + 0.1;

            byte[,] image = Render(values, width, height, zMin, zMax,
                isoLinesAutomatic, isoLinesFixed, isoLinesDistance, fixedIsoLines, distanceIsoLines, ref colorbar,
                null, null, xMin, xMax, yMin, yMax);
            return new object[] { image, new double[,] { { hull1.Count < 3 || hull2.Count < 3 ? 1 : 0 } }, colorbar };
        }

        private static void CheckLimits(double xMin, double xMax, double yMin, double yMax)
        {
            // As MATLAB's xlim/ylim, the axis limits must be increasing.
            if (!(xMin < xMax) || !(yMin < yMax))
                throw new ArgumentException("Limits must be increasing: x " + xMin + " to " + xMax + ", y " + yMin + " to " + yMax);
        }

        /// <summary>
        /// The convex hull, counter-clockwise; fewer than 3 corners when the points span no area.
        /// </summary>
        private static List<PointF> Hull(double[] x, double[] y)
        {
            var points = x.Select((v, i) => new PointF((float)v, (float)y[i]))
                .OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            var hull = new List<PointF>();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                foreach (PointF p in points)
                {
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], p) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                if (hull.Count > start)
                    hull.RemoveAt(hull.Count - 1);
                points.Reverse();
            }
            return hull;
        }

        private static double Cross(PointF a, PointF b, PointF p)
        {
            return ((double)b.X - a.X) * ((double)p.Y - a.Y) - ((double)b.Y - a.Y) * ((double)p.X - a.X);
        }

        /// <summary>
        /// One value per pixel, row by row from the top (y max); NaN outside the hull.
        /// </summary>
        private static double[] Grid(double[] x, double[] y, double[] z, List<PointF> hull, int width, int height,
            double xMin, double xMax, double yMin, double yMax)
        {
            var values = new double[width * height];
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    var p = new PointF((float)(xMin + col * (xMax - xMin) / Math.Max(1, width - 1)),
                                       (float)(yMax - row * (yMax - yMin) / Math.Max(1, height - 1)));
                    bool inside = hull.Count >= 3;
                    for (int i = 0; inside && i < hull.Count; i++)
                    {
                        PointF a = hull[i], b = hull[(i + 1) % hull.Count];
                        inside = Cross(a, b, p) >= -1e-6 * (Math.Abs(b.X - a.X) + Math.Abs(b.Y - a.Y));
                    }
                    values[row * width + col] = inside ? Interpolate(x, y, z, p.X, p.Y, xMax - xMin, yMax - yMin) : double.NaN;
                }
            }
            return values;
        }

        /// <summary>
        /// Distances are measured in parts of the axis ranges, so that axes of unlike scale weigh alike.
        /// </summary>
        private static double Interpolate(double[] x, double[] y, double[] z, double px, double py, double xRange, double yRange)
        {
            double sum = 0, weights = 0;
            for (int i = 0; i < x.Length; i++)
            {
                double dx = (x[i] - px) / xRange, dy = (y[i] - py) / yRange, d2 = dx * dx + dy * dy;
                if (d2 < 1e-18)
                    return z[i];
                sum += z[i] / d2;
                weights += 1 / d2;
            }
            return sum / weights;
        }

        private static byte[,] Render(double[] values, int width, int height, double zMin, double zMax,
            int isoLinesAutomatic, int isoLinesFixed, int isoLinesDistance, int fixedIsoLines, double distanceIsoLines,
            ref double[,] colorbar, double[] pointsX, double[] pointsY, double xMin, double xMax, double yMin, double yMax)
        {
            if (colorbar == null || colorbar.GetLength(0) == 0 || colorbar.GetLength(1) < 3)
                colorbar = Jet(256);
            int rows = colorbar.GetLength(0);

            // Iso-lines at origin + k * step: 10 over the z range, a fixed count over it, or a fixed distance.
            double origin = zMin, step = 0;
            if (isoLinesAutomatic != 0)
                step = (zMax - zMin) / 11;
            else if (isoLinesFixed != 0 && fixedIsoLines > 0)
                step = (zMax - zMin) / (fixedIsoLines + 1);
            else if (isoLinesDistance != 0 && distanceIsoLines > 0)
            {
                origin = 0;
                step = distanceIsoLines;
            }
            Func<int, double> band = i => step > 0 ? Math.Floor((values[i] - origin) / step) : 0;

            var argb = new int[width * height];
            for (int i = 0; i < argb.Length; i++)
            {
                if (double.IsNaN(values[i]))
                {
                    argb[i] = Color.White.ToArgb();
                    continue;
                }
                int right = (i % width < width - 1) ? i + 1 : -1, below = (i + width < argb.Length) ? i + width : -1;
                bool onLine = (right >= 0 && !double.IsNaN(values[right]) && band(right) != band(i)) ||
                              (below >= 0 && !double.IsNaN(values[below]) && band(below) != band(i));
                int index = (int)Math.Max(0, Math.Min(rows - 1, Math.Floor((values[i] - zMin) / (zMax - zMin) * rows)));
                argb[i] = onLine ? Color.Black.ToArgb() : Color.FromArgb(Channel(colorbar[index, 0]),
                    Channel(colorbar[index, 1]), Channel(colorbar[index, 2])).ToArgb();
            }

            for (int p = 0; pointsX != null && p < pointsX.Length; p++)
            {
                int col = (int)Math.Round((pointsX[p] - xMin) / (xMax - xMin) * (width - 1));
                int row = (int)Math.Round((yMax - pointsY[p]) / (yMax - yMin) * (height - 1));
                for (int r = row - 1; r <= row + 1; r++)
                    for (int c = col - 1; c <= col + 1; c++)
                        if (r >= 0 && r < height && c >= 0 && c < width)
                            argb[r * width + c] = Color.Black.ToArgb();
            }

            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (var stream = new MemoryStream())
            {
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < height; row++)
                    Marshal.Copy(argb, row * width, data.Scan0 + row * data.Stride, width);
                bitmap.UnlockBits(data);
                bitmap.Save(stream, ImageFormat.Png);
                byte[] bytes = stream.ToArray();
                var column = new byte[bytes.Length, 1];
                for (int i = 0; i < bytes.Length; i++)
                    column[i, 0] = bytes[i];
                return column;
            }
        }

        private static int Channel(double value)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }

        /// <summary>
        /// MATLAB's "jet" colour map: dark blue through cyan, yellow and red to dark red.
        /// </summary>
        private static double[,] Jet(int rows)
        {
            var map = new double[rows, 3];
            for (int i = 0; i < rows; i++)
            {
                double t = (i + 0.5) / rows;
                for (int c = 0; c < 3; c++)
                    map[i, c] = Math.Max(0, Math.Min(1, 1.5 - Math.Abs(4 * t - 3 + c)));
            }
            return map;
        }
    }
}
