using System;
using System.Linq;
using DataSrcManager;
using Perception.UserKeys;
using Xunit;

namespace Perception.Tests.Part036
{
    public class UserKeyTests : IDisposable
    {
        public void Dispose()
        {
            ComponentManager.Instance.ActiveDisplay = null;
            ComponentManager.Instance.Remove("KeyDisplay");
        }

        private static object Pool(string name)
        {
            PoolEntry entry = new DataManagerClass().PoolEntries[name];
            return entry.DataSource == null ? null : entry.DataSource.Value;
        }

        private static string PoolUnit(string name)
        {
            return new DataManagerClass().PoolEntries[name].DataSource.YUnit;
        }

        [Fact]
        public void CalculatorKeyWritesItsResultsBetweenTheCursorsOfTheActiveTrace()
        {
            // y = t for t = 0..10 s; cursors at 6 and 2 (either order): samples 2..6.
            new SampleSource("Ramp", 0.0, 1.0, Enumerable.Range(0, 11).Select(i => (double)i).ToArray())
                .ShowOnActiveDisplay("KeyDisplay", 6.0, 2.0);
            using (var container = new CalculatorKeyContainer())
            {
                var key = (CalcKeyButton)container.Buttons[0];
                key.DatasourceName = "Calc.";
                Array.Clear(key.Calculations, 0, key.Calculations.Length);
                foreach (CalcType type in new[] { CalcType.Mean, CalcType.RMS, CalcType.Max, CalcType.MaxPos, CalcType.Min, CalcType.PeakPeak, CalcType.AreaUnderCurve })
                    key.Calculations[(int)type] = true;

                Assert.True(key.Execute());
            }

            Assert.Equal(4.0, (double)Pool("Calc.Mean"), 9);
            Assert.Equal(Math.Sqrt(18.0), (double)Pool("Calc.RMS"), 9);
            Assert.Equal(6.0, (double)Pool("Calc.Max"));
            Assert.Equal(6.0, (double)Pool("Calc.MaxPos"));
            Assert.Equal(2.0, (double)Pool("Calc.Min"));
            Assert.Equal(4.0, (double)Pool("Calc.PeakToPeak"));
            Assert.Equal(16.0, (double)Pool("Calc.AreaUnderCurve"), 9);
            Assert.Equal("V.s", PoolUnit("Calc.AreaUnderCurve"));
            Assert.Equal("Ramp", Pool("Calc.Source"));
            Assert.Equal(2.0, (double)Pool("Calc.X1"));
            Assert.Equal(6.0, (double)Pool("Calc.X2"));
            Assert.Null(Pool("Calc.Sigma"));
        }
    }
}
