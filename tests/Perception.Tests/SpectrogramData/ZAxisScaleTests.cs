/*
 * Checks how the z-axis scale view model turns percentage gradient stops into a 256-row RGB colour
 * bar and shares that bar with the spectrogram setup it is bound to, and how a new reference axis
 * records its first frame. The first two tests bind the scale to a setup through SetModel before
 * touching stops or bars, so every result can be read back from both objects. The third test works
 * on an AverageReferenceAxis alone, through the IReferenceAxis interface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Perception.Interfaces.Components;
using Perception.Spectrogram.Data.Model;
using Perception.Spectrogram.Data.ViewModel;
using Xunit;

namespace Perception.Tests.SpectrogramData
{
    public class ZAxisScaleTests
    {
        [Fact]
        public void GradientStopsGiveA256RowColourBar()
        {
            var setup = new SpectrogramSetupDataModel();
            var scale = new ZAxisScaleViewModel();
            scale.SetModel(setup, null);

            // Stops are (percent, colour) pairs; they are listed in rising order.
            var stops = new List<Tuple<int, Color>> { Tuple.Create(0, Color.Black), Tuple.Create(50, Color.Red), Tuple.Create(100, Color.White) };
            scale.GradientStops = stops;

            double[,] bar = scale.Colorbar;
            Assert.Equal(256, bar.GetLength(0));
            Assert.Equal(new[] { 0d, 0d, 0d }, Row(bar, 0));
            // The 50 percent stop lands on row 128, since 50 of 100 across 256 rows is 128, and
            // that row is pure red.
            Assert.Equal(new[] { 1d, 0d, 0d }, Row(bar, 128));
            // Halfway from red (stop at 128) to white (stop at 256): green and blue are half up.
            Assert.Equal(new[] { 1d, 127 / 255d, 127 / 255d }, Row(bar, 192));
            // The last row stays just short of full white, so the 100 percent stop is never
            // reached exactly inside the bar.
            Assert.Equal(new[] { 1d, 252 / 255d, 252 / 255d }, Row(bar, 255));

            // The setup keeps the bar and its own copy of the stops.
            Assert.Same(bar, setup.Colorbar);
            Assert.Equal(stops, setup.GradientStops);
            Assert.NotSame(stops, setup.GradientStops);
        }

        [Fact]
        public void AStoredBarWinsOverTheStopsAndNoStopsGiveNoBar()
        {
            // The stored bar is all zeros, but only its reference is checked, so its content does
            // not matter here.
            var stored = new double[256, 3];
            var setup = new SpectrogramSetupDataModel
            {
                GradientStops = new List<Tuple<int, Color>> { Tuple.Create(0, Color.Black), Tuple.Create(100, Color.White) },
                Colorbar = stored,
            };
            var scale = new ZAxisScaleViewModel();
            scale.SetModel(setup, null);
            // Binding takes the setup's stored bar as it is instead of building a new one from the
            // setup's two stops.
            Assert.Same(stored, scale.Colorbar);

            // An empty stop list leaves nothing to build from and clears the bar on both the view
            // model and the setup.
            scale.GradientStops = new List<Tuple<int, Color>>();
            Assert.Null(scale.Colorbar);
            Assert.Null(setup.Colorbar);
        }

        [Fact]
        public void ANewReferenceAxisRecordsItsFirstFrame()
        {
            IReferenceAxis axis = new AverageReferenceAxis();

            // On a fresh axis, Expand returns 2 for this three-value frame, and the same 2 is
            // stored in Collection under the frame's key tuple.
            Assert.Equal(2, axis.Expand(new[] { 1.0, 2.0, 3.5 }, Tuple.Create(0.0, 0.1)));
            Assert.Equal(2, axis.Collection[Tuple.Create(0.0, 0.1)]);
        }

        /// <summary>
        /// Copies one row's three columns; the assertions read them as red, green and blue, as row
        /// 128 shows with (1, 0, 0).
        /// </summary>
        private static double[] Row(double[,] bar, int row) => new[] { bar[row, 0], bar[row, 1], bar[row, 2] };
    }
}
