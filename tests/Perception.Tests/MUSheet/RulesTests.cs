/*
 * Covers the failure paths of the MU sheet's calculators, the clearing of its pool entries by
 * DataSourceManager, and the checks and rounding done by MUHelper. Calculator failures are
 * observed through the onCalculationFinished event, whose handler receives the error flag and the
 * message.
 */
using System;
using System.IO;
using DataSrcManager;
using Perception.MU.Interfaces;
using Perception.Sheets.MU;
using Xunit;

namespace Perception.Tests.MUSheet
{
    /// <summary>The error paths of the calculators, the pool clean-up and the test-data file checks.</summary>
    public class RulesTests
    {
        [Fact]
        public void CalculatorsStopAtTheFirstFailingStepAndReportIt()
        {
            // No torque sensor: the mechanical uncertainty cannot be built.
            var mechanical = new MechanicalCalculator { SelectedRecorderModel = RecorderType.PWII, M = 10, n = 3000, Mnom = 100, Nnom = 6000 };
            // Filled by the finished handler; null until the event fires.
            string finished = null;
            bool failed = false;
            mechanical.onCalculationFinished += (s, error, msg, title) => { failed = error; finished = msg; };
            Assert.False(mechanical.Execute());
            Assert.True(failed);
            Assert.False(string.IsNullOrEmpty(finished));
            // The failed run leaves the power result at 0.
            Assert.Equal(0, mechanical.PowerResults[0]);

            // A page that refuses its input signals stops the run before any power is computed.
            var dc = new ACDCCalculator { Uin = 230, Iin = 10 };
            // Stays false unless the settings step is reached.
            bool settingsAsked = false;
            // The handler fails the input step through its ref parameters; its message is then the
            // one passed to onCalculationFinished.
            dc.onInputSignalsComplete += (object s, ref bool error, ref string msg, ref string title) => { error = true; msg = "input"; };
            dc.onSettingsComplete += (object s, ref bool error, ref string msg, ref string title) => settingsAsked = true;
            dc.onCalculationFinished += (s, error, msg, title) => finished = msg;
            Assert.False(dc.Execute());
            Assert.Equal("input", finished);
            // The settings step is never asked for after the input step has failed.
            Assert.False(settingsAsked);
            // P stays NaN because no power was computed.
            Assert.True(double.IsNaN(dc.P));

            // An unsupported recorder fails in the MU calculations' formula and is reported.
            var unsupported = new ACDCCalculator { Uin = 230, Iin = 10, U_Range = 500, I_Range = 20, SelectedRecorderModel = RecorderType.None };
            // A full phase list, so the run gets past the inputs and fails only inside the
            // multi-phase power formula.
            unsupported.Phases = new System.Collections.Generic.List<Perception.MU.Calculations.Phase>
            {
                new Perception.MU.Calculations.Phase(RecorderType.None, 10, 20, 20, 1, null, 0, null, 0, 50000, 0, 230, 500, 303.15, 293.15, 2300, 10000),
            };
            unsupported.onCalculationFinished += (s, error, msg, title) => finished = msg;
            Assert.False(unsupported.Execute());
            // The reported message begins with the formula's name.
            Assert.StartsWith("IDS_MU_ELECTRICAL_MULTI_PHASE_POWER", finished);
        }

        [Fact]
        public void ResetAndClearEmptyThePoolEntriesOfTheSheet()
        {
            // The same pool the manager writes to; it is read here after each step.
            var pool = new DataManagerClass().PoolEntries;
            using (var manager = new DataSourceManager())
            {
                // The overload takes the four values directly, so no calculator is needed.
                manager.SetPoolVariables(CalculationType.Mechanical, 100, 1000, 2, 2);
                manager.SetEffPoolVariables(EfficiencyType.AC_Mechanical, 100, 90, 90, 1, 1);

                // A new mechanical calculation resets its own values and the efficiencies it is part of.
                manager.ResetPoolVariables(CalculationType.Mechanical);
                // Resetting the mechanical values also empties the AC-mechanical efficiency
                // published just before.
                Assert.Null(pool["MU.Mechanical.P"].Value);
                Assert.Null(pool["MU.Efficiency.AC_Mechanical.η"].Value);

                // An entry set by another manager under "MU." is detached as well.
                pool["MU.Other"].EntryType = PoolEntryType.Value;
                pool["MU.Other"].Value = 1.0;
                manager.SetPoolVariables(CalculationType.DC, 1, 1, 1, 1);
                manager.ClearAllPoolVariables();
                // The "MU.*" pattern finds no entries at all after the clear, including the one
                // this manager never wrote.
                pool.GetNames("MU.*", PoolEntryType.AllEntries, out Array left);
                Assert.Empty(left);
                Assert.Null(pool["MU.Other"].Value);
            }
        }

        [Fact]
        public void TestDataFilesNeedTheirTypeLine()
        {
            // Unique folder, deleted in the finally block even when an assert fails.
            string folder = Path.Combine(Path.GetTempPath(), "mu008_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string noType = Path.Combine(folder, "a.txt");
                File.WriteAllText(noType, "U_in;230\n");
                string otherType = Path.Combine(folder, "b.txt");
                File.WriteAllText(otherType, "Type;AC\nU_in;230\n");

                // Without a Type line the result is an empty string, and the message tells why.
                Assert.Equal(string.Empty, MUHelper.GetAllText("DC", noType, out string msg));
                Assert.Contains("no type information", msg);
                // A file typed AC is refused for the DC page.
                Assert.Equal(string.Empty, MUHelper.GetAllText("DC", otherType, out msg));
                Assert.Contains("not related to 'DC'", msg);
                // GetFileNames still lists both files; the type check happens only on load.
                Assert.Equal(2, MUHelper.GetFileNames(folder, out msg).Length);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void UncertaintiesAreRoundedUpButAValueWithTwoDecimalsStaysAsItIs()
        {
            // Both sides are formatted with the current culture, so the comparison holds whatever
            // the decimal separator is. 1.1 already has two decimals and stays 1.10.
            Assert.Equal(1.10.ToString("0.00"), Perception.Sheets.MU.MUHelper.Round2Number(1.1, "%", true)[1]);
            // 1.2301 is rounded up to 1.24, not to the nearest 1.23.
            Assert.Equal(1.24.ToString("0.00"), Perception.Sheets.MU.MUHelper.Round2Number(1.2301, "%", true)[1]);
        }
    }
}
