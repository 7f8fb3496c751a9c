/*
 * Checks the contour plots drawn by MatlabContourPlot by decoding the returned picture and
 * sampling single pixels. White marks areas outside the data, and any other colour marks the drawn
 * data. Separate tests cover automatic padding of the axes, fixed ranges with a two-row colour
 * bar, empty input and a difference plot of two data sets. The last test checks the in-process
 * support flag and that a disposed plot returns null. It then starts a host process with
 * /nomatlab, whose output must be "False|False".
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Perception.MATLAB;
using Xunit;

namespace Perception.Tests.Matlab
{
    public class MatlabContourPlotTests
    {
        /// <summary>
        /// Colours are compared as ARGB integers, because Color equality also compares whether a
        /// colour is named. A decoded pixel would never equal the named Color.White.
        /// </summary>
        private static readonly int White = Color.White.ToArgb();

        /// <summary>
        /// The picture in a plot result, read as the setup editor's ContourPlot.Image reads it: [0] is an n×1 matrix of file bytes.
        /// </summary>
        private static Bitmap Picture(object[] result)
        {
            // The result's first element is an n×1 byte matrix. Copying column 0 row by row
            // restores the image file, whose format Bitmap detects from the stream.
            var column = (byte[,])result[0];
            var bytes = new byte[column.Length];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = column[i, 0];
            return new Bitmap(new MemoryStream(bytes));
        }

        /// <summary>
        /// Pixel coordinates start at the top left with y growing downward, so large y values
        /// sample the bottom of the plot.
        /// </summary>
        private static int Pixel(Bitmap picture, int x, int y)
        {
            return picture.GetPixel(x, y).ToArgb();
        }

        [Fact]
        public void AutomaticRangePadsTheDataByFivePercent()
        {
            // The plot is held as IDisposable so the using statement disposes it, and it is cast
            // back to call CreatePlot.
            using (IDisposable plot = new MatlabContourPlot { LabelXAxis = "Speed", LabelYAxis = "Torque", LabelZAxis = "Efficiency" })
            {
                // x from -10 to 10 is drawn over -10.5 to 10.5, y from 0 to 10 over 0 to 10.5.
                object[] result = ((MatlabContourPlot)plot).CreatePlot(new double[] { -10, 10, -10, 10 },
                    new double[] { 0, 0, 10, 10 }, new double[] { 1, 2, 3, 4 }, 210, 210);

                Bitmap picture = Picture(result);
                // The picture has the requested width and height of 210 by 210.
                Assert.Equal(new Size(210, 210), picture.Size);
                Assert.Equal(0.0, ((double[,])result[1])[0, 0]);
                // Each bound moves away from zero by 1.05: -10 to -10.5, 10 to 10.5, and 0 stays
                // 0. So the bottom row (y 208) still shows data, while the left, right and top
                // margins stay white.
                Assert.NotEqual(White, Pixel(picture, 100, 100));
                Assert.NotEqual(White, Pixel(picture, 100, 208));
                Assert.Equal(White, Pixel(picture, 2, 100));
                Assert.Equal(White, Pixel(picture, 207, 100));
                Assert.Equal(White, Pixel(picture, 100, 5));
            }
        }

        [Fact]
        public void FixedRangesPlaceTheDataAndItsColour()
        {
            var plot = new MatlabContourPlot
            {
                UseFixedXValues = true, FixedXMin = 0, FixedXMax = 20,
                UseFixedYValues = true, FixedYMin = 0, FixedYMax = 10,
                UseFixedZValues = true, FixedZMin = 0, FixedZMax = 12,
                Colorbar = new double[,] { { 1, 0, 0 }, { 0, 0, 1 } },
            };
            // All z values are 10, inside the fixed range 0 to 12. The data spans x 0 to 10, the
            // left half of 0 to 20, so pixel x 50 lies inside the data and x 150 outside it. y
            // fills the whole 0 to 10 range.
            double[] x = { 0, 10, 0, 10 }, y = { 0, 0, 10, 10 }, z = { 10, 10, 10, 10 };

            Bitmap picture = Picture(plot.CreatePlot(x, y, z, 201, 101));
            // The colour bar runs from red (first row) to blue (last row). z 10 sits near the top
            // of 0 to 12 and is drawn blue. With 0 to 100, the same z sits near the bottom and is
            // drawn red.
            Assert.Equal(Color.Blue.ToArgb(), Pixel(picture, 50, 50));
            Assert.Equal(White, Pixel(picture, 150, 50));

            plot.FixedZMax = 100;
            Assert.Equal(Color.Red.ToArgb(), Pixel(Picture(plot.CreatePlot(x, y, z, 201, 101)), 50, 50));
        }

        [Fact]
        public void EmptyInputDrawsTheDummyTriangleWithoutPoints()
        {
            var plot = new MatlabContourPlot { ShowPoints = true };

            // Null x and y with an empty z still yield a picture rather than an error.
            object[] result = plot.CreatePlot(null, null, new double[0], 100, 100);

            // The triangle (0,0), (1,0), (1,1) over 0 to 1.05 on both axes.
            Bitmap picture = Picture(result);
            Assert.Equal(0.0, ((double[,])result[1])[0, 0]);
            // Trace: the triangle covers the lower right half. Pixel (90, 80) lies below the
            // diagonal and is coloured, while (10, 20) lies above it and stays white.
            Assert.NotEqual(White, Pixel(picture, 90, 80));
            Assert.Equal(White, Pixel(picture, 10, 20));
            // The pixel at the data point (0, 0) is not black even with ShowPoints set, so no
            // markers are drawn for the triangle.
            Assert.NotEqual(Color.Black.ToArgb(), Pixel(picture, 0, 99));
        }

        [Fact]
        public void DifferencePlotCoversTheOverlapOfBothSets()
        {
            var plot = new MatlabContourPlot();

            // 0..10 and 2..12 on both axes overlap from 2 to 10, drawn over 2/1.05 to 10.5.
            object[] result = plot.CreateDifferencePlot(
                new double[] { 0, 10, 0, 10 }, new double[] { 0, 0, 10, 10 }, new double[] { 5, 5, 5, 5 },
                new double[] { 2, 12, 2, 12 }, new double[] { 2, 2, 12, 12 }, new double[] { 3, 3, 3, 3 }, 200, 200);

            Bitmap picture = Picture(result);
            // Trace: the shared range 2 to 10 becomes about 1.905 to 10.5, so pixels at the middle
            // are coloured and those near each edge stay white.
            Assert.NotEqual(White, Pixel(picture, 100, 100));
            Assert.Equal(White, Pixel(picture, 1, 100));
            Assert.Equal(White, Pixel(picture, 195, 100));
            Assert.Equal(White, Pixel(picture, 100, 5));
            Assert.Equal(White, Pixel(picture, 100, 198));
        }

        [Fact]
        public void MatlabIsSupportedUnlessTheCommandLineSaysNoMatlab()
        {
            // The flag is true in the test process, and InitializeOnUI runs before a plot is
            // created.
            Assert.True(MatlabSupport.IsMATLABSupported);
            MatlabContourPlot.InitializeOnUI();
            var plot = new MatlabContourPlot();
            ((IDisposable)plot).Dispose();
            // After disposal, CreatePlot returns null instead of drawing.
            Assert.Null(plot.CreatePlot(new double[] { 0, 1, 0 }, new double[] { 0, 0, 1 }, new double[] { 1, 2, 3 }, 20, 20));

            // The host is started as ProgramJobTests starts its host, through mono when running
            // under Mono.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Perception.Tests.MatlabHost.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "/nomatlab")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(start))
            {
                // Reading all output before waiting keeps the host from blocking on a full pipe.
                // No timeout applies here.
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                Assert.Equal("False|False", output);
            }
        }
    }
}
