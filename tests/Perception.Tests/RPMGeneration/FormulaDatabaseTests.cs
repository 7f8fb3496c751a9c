using System.Linq;
using DataSrcManager;
using Perception.Common;
using Perception.FormulaDatabase;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.RPMGeneration
{
    /// <summary>The formula database computes its lines with the plug-in functions into the data pool.</summary>
    public class FormulaDatabaseTests
    {
        private static PoolEntries Pool
        {
            get { return DataManagerWrapper.DataManager.PoolEntries; }
        }

        /// <summary>The samples of the pool entry as a reader of the pool gets them, and the time of its greatest.</summary>
        private static double[] Samples(string name, out double timeOfMax)
        {
            object data;
            Pool[name].DataSource.Data(0, 100, out data);
            IDataSegment segment = ((IDataSegments)data).Single();
            object samples;
            segment.Waveform(1, segment.NumberOfSamples, out samples);
            double[] values = (double[])samples;
            timeOfMax = segment.Start + System.Array.IndexOf(values, values.Max()) * segment.SampleInterval;
            return values;
        }

        [Fact]
        public void EachLineGivesItsResultInTheDataPoolOrShowsItsError()
        {
            Formulas formulas = FormulaDB.Instance.Formulas;
            formulas.Clear();
            try
            {
                formulas[1].Name = "R";
                formulas[1].Expression = "@RPMBase(200;4000)";
                formulas[2].Name = "D";
                formulas[2].Expression = "R * 2";
                formulas[3].Name = "X";
                formulas[3].Expression = "@Nope(1)";
                formulas[4].Name = "Y";
                formulas[4].Expression = "@RPMBase(0;4000)";

                double peakTime;
                double[] r = Samples("Formula.R", out peakTime);
                Assert.Equal(4000, r.Length);
                Assert.Equal(10000.0, r.Max(), 6);
                Assert.Equal(10.0, peakTime, 9);
                Assert.Equal(r.Select(v => v * 2), Samples("Formula.D", out peakTime));
                Assert.Contains("Nope", formulas[3].ErrorInfos.ToString());
                Assert.True(formulas[4].ErrorInfos.ContainsError());
                Assert.False(Pool.EntryExists("Formula.X") || Pool.EntryExists("Formula.Y"));

                // A changed line is computed again; a line the parser refuses has no entry, nor has the line reading it.
                formulas[1].Expression = "@RPMBase(200;4000";
                Assert.True(formulas[1].ErrorInfos.ContainsError());
                Assert.False(Pool.EntryExists("Formula.R") || Pool.EntryExists("Formula.D"));
            }
            finally
            {
                formulas.Clear();
            }
        }
    }
}
