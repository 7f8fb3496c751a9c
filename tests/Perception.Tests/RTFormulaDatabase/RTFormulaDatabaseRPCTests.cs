using System;
using System.Diagnostics;
using System.Threading;
using DataSrcManager;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Synchronizer;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.RTFormulaDatabase
{
    public class RTFormulaDatabaseRPCTests
    {
        /// <summary>
        /// A remote client starts the sync of the stored table results, reads their names and their values at the
        /// latest time all of them have, as new results come, and stops it.
        /// </summary>
        [Fact]
        public void SyncCarriesTheTableResultsAtTheirLatestCommonTimeUntilStopped()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                var rpc = RPC_CallbackManager.Instance;
                Perception.RTFormulaDatabase.RTFormulasManager.Instance.SetRPCCallBackManager(rpc);
                fixture.SetLine(1, "F", "@CycleFrequency(@CycleEvent(@GreaterThan(Ch1; 0)))");
                fixture.SetLine(2, "S", "Ch1 * 2");
                fixture.SetLine(3, "R", "@CycleRMS(Ch1; @CycleEvent(@GreaterThan(Ch1; 0)))");
                fixture.SetLine(4, "N", "@CycleRMS(Ch1; @CycleEvent(@GreaterThan(Ch1; 0)))").StorageEnabled = false;
                Assert.Empty(fixture.Formulas[1].ErrorInfos.GetErrors());
                Assert.Equal(CtrlRTFormulaDBResultType.Table, fixture.Formulas[1].ResultType);
                Assert.Equal(CtrlRTFormulaDBResultType.SyncSamples, fixture.Formulas[2].ResultType);
                Assert.Equal(CtrlRTFormulaDBResultType.Table, fixture.Formulas[3].ResultType);

                // The engine's table results, as the mainframe hands them to the data pool; R lags behind F.
                var frequency = AddToPool("Active.RTFormulas.Formulas.F", "Hz", 49.9, 50.0, 50.1);
                var rms = AddToPool("Active.RTFormulas.Formulas.R", "V", 10, 11);

                object value = null;
                Assert.Equal(RPC_CallbackResult.Success, rpc.PerformCommand(RPC_CallBackCommand.StartSyncRTFDB, ref value));
                Assert.Equal(RPC_CallbackResult.Success, rpc.GetItem(RPC_CallBackItem.RTFDB_SyncNames, ref value));
                Assert.Equal(new[] { "Active.RTFormulas.Formulas.F", "Active.RTFormulas.Formulas.R" }, (string[])value);
                Assert.Equal(new[] { 1.1, 50.0, 11 }, WaitForValues(rpc, 1.1));

                rms.Add(1.2, 12);
                Assert.Equal(new[] { 1.2, 50.1, 12 }, WaitForValues(rpc, 1.2));

                Assert.Equal(RPC_CallbackResult.Success, rpc.PerformCommand(RPC_CallBackCommand.StopSyncRTFDB, ref value));
                frequency.Add(1.3, 50.2);
                rms.Add(1.3, 13);
                Thread.Sleep(200);
                value = "unchanged";
                Assert.Equal(RPC_CallbackResult.Success, rpc.GetItem(RPC_CallBackItem.RTFDB_SyncValues, ref value));
                Assert.Equal("unchanged", value);
                new DataManagerClass().PoolEntries[frequency.Name].RemoveDataSource(frequency);
                new DataManagerClass().PoolEntries[rms.Name].RemoveDataSource(rms);
            }
        }

        /// <summary>A pool source with one result each 0.1 s from 1.0 s on.</summary>
        private static PoolSampleSource AddToPool(string name, string unit, params double[] values)
        {
            var source = new PoolSampleSource(name, unit);
            for (int i = 0; i < values.Length; i++)
                source.Add(1.0 + i / 10.0, values[i]);
            new DataManagerClass().PoolEntries[name].DataSource = source;
            return source;
        }

        private static double[] WaitForValues(RPC_CallbackManager rpc, double time)
        {
            var watch = Stopwatch.StartNew();
            double[] values;
            do
            {
                object value = null;
                Assert.Equal(RPC_CallbackResult.Success, rpc.GetItem(RPC_CallBackItem.RTFDB_SyncValues, ref value));
                values = (double[])value;
                if (values[0] == time)
                    return values;
                Thread.Sleep(20);
            }
            while (watch.ElapsedMilliseconds < 5000);
            return values;
        }

        /// <summary>
        /// Slices of one result that come in pieces are joined into one run of samples: a piece that starts one step
        /// after the last sample keeps all its samples, one that repeats the last sample drops the repeat.
        /// </summary>
        [Fact]
        public void PiecesOfAResultJoinWithoutLosingOrRepeatingSamples()
        {
            var segment = new DataSegment(0.0, 0, 0, new[] { 1.0, 2.0, 3.0, 4.0 }, 0.5, null);
            segment.AddData(2.0, 0.5, 0, 0, new[] { 5.0, 6.0 }, null);
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 }, segment.CopySamples());

            segment.AddData(2.5, 0.5, 0, 0, new[] { 6.0, 7.0 }, null);
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0, 7.0 }, segment.CopySamples());
        }
    }
}
