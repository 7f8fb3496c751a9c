/*
 * Tests axis limit classes: copying time axes with a new stop value, scrolling a relative time
 * axis, and tick placement on a narrow linear range and on a logarithmic range. The scroll check
 * uses a LinearAxisLimits with the same range as the reference for the RelativeTimeAxisLimits,
 * comparing the results of the classes' own methods.
 */
using System;
using System.Linq;
using PRIROLOR.Platform.Presentation.Contour;
using PRIROLOR.Platform.Presentation.Contour.PerceptionClasses;
using Xunit;

namespace Perception.Tests.Contour
{
    public class TimeAxisAndTickTests
    {
        [Fact]
        public void TimeAxesCopiedWithANewMaximumEndThere()
        {
            AxisLimits[] limits =
            {
                new TimeAxisLimits(new DateTime(2024, 1, 1), 0f, 1f, 11, AxisLimitOrigin.Initial, null),
                new RelativeTimeAxisLimits(100f, 0f, 1f, 10, AxisLimitOrigin.Initial, null),
            };

            foreach (AxisLimits original in limits)
            {
                // Copy keeps the concrete type and the start value but takes the new stop value
                // and origin.
                AxisLimits copy = original.Copy(20f, AxisLimitOrigin.Autoscale);

                Assert.IsType(original.GetType(), copy);
                Assert.Equal(0f, copy.StartValue);
                Assert.Equal(20f, copy.StopValue);
                Assert.Equal(AxisLimitOrigin.Autoscale, copy.Origin);
            }
        }

        [Fact]
        public void ScrolledRelativeTimeAxisStopsWhereALinearAxisDoes()
        {
            // The constructor arguments give this axis a stop value of 20, the same as the linear
            // axis from 10 to 20, as the next assertion checks.
            var relative = new RelativeTimeAxisLimits(100f, 10f, 5f, 2, AxisLimitOrigin.Initial, null);
            var linear = new LinearAxisLimits(10f, 20f);
            Assert.Equal(linear.StopValue, relative.StopValue);

            // Growing the upper bound keeps the start at 10 and moves the stop past 20 by exactly
            // as much as it does on the linear axis.
            AxisLimits scrolled = relative.Scroll(ScrollOperation.Grow, AxisBound.Upper);
            AxisLimits expected = linear.Scroll(ScrollOperation.Grow, AxisBound.Upper);

            Assert.Equal(10f, scrolled.StartValue);
            Assert.True(expected.StopValue > 20f);
            Assert.Equal(expected.StopValue, scrolled.StopValue);
        }

        [Fact]
        public void NarrowLinearRangeFarFromZeroGetsTicksWithinIt()
        {
            // A range 0.5 wide at 1000 is narrow compared with its magnitude. The ticks must still
            // fall inside it and include both ends.
            float[] ticks = new LinearAxisLimits(1000f, 1000.5f).GetTickmarks(true);

            Assert.NotEmpty(ticks);
            Assert.All(ticks, t => Assert.InRange(t, 1000f, 1000.5f));
            Assert.Equal(1000f, ticks.First());
            Assert.Equal(1000.5f, ticks.Last());
        }

        [Fact]
        public void LogarithmicTicksRise()
        {
            // The ticks follow a 1, 2, 5 step in each decade from 1 up to 1000.
            float[] ticks = new LogarithmicAxisLimits(1000f, 3f).GetTickmarks(true);

            Assert.Equal(new[] { 1f, 2f, 5f, 10f, 20f, 50f, 100f, 200f, 500f, 1000f }, ticks);
        }
    }
}
