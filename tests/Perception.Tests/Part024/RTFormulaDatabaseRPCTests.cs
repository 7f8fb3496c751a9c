using System;
using System.Diagnostics;
using System.Threading;
using DataSrcManager;
using Perception.ILO.Engine;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.Part024
{
    public class RTFormulaDatabaseRPCTests
    {
        /// <summary>
        /// A remote client starts the sync of the table results, reads their names and the values at their latest
        /// common time as new results come, and stops it.
        /// </summary>
        [Fact]
        public void SyncCarriesTheTableResultsNamesAndValuesUntilStopped()
        {
            using (var fixture = new FormulaSheetFixture())
            {
                var rpc = RPC_CallbackManager.Instance;
                Perception.RTFormulaDatabase.RTFormulasManager.Instance.SetRPCCallBackManager(rpc);
                fixture.SetLine(1, "F", "@CycleFrequency(@CycleEvent(@GreaterThan(Ch1; 0)))");
                fixture.SetLine(2, "S", "Ch1 * 2");
                Assert.Empty(fixture.Formulas[1].ErrorInfos.GetErrors());
                Assert.Equal(CtrlRTFormulaDBResultType.Table, fixture.Formulas[1].ResultType);
                Assert.Equal(CtrlRTFormulaDBResultType.SyncSamples, fixture.Formulas[2].ResultType);

                // The engine's table results of F, as the mainframe hands them to the data pool.
                var results = new PoolSampleSource("Active.RTFormulas.Formulas.F", "Hz");
                new DataManagerClass().PoolEntries[results.Name].DataSource = results;
                results.Add(1.0, 49.9);
                results.Add(1.1, 50.0);

                object value = null;
                Assert.Equal(RPC_CallbackResult.Success, rpc.PerformCommand(RPC_CallBackCommand.StartSyncRTFDB, ref value));
                Assert.Equal(RPC_CallbackResult.Success, rpc.GetItem(RPC_CallBackItem.RTFDB_SyncNames, ref value));
                Assert.Equal(new[] { "Active.RTFormulas.Formulas.F" }, (string[])value);
                Assert.Equal(new[] { 1.1, 50.0 }, WaitForValues(rpc, 1.1));

                results.Add(1.2, 50.2);
                Assert.Equal(new[] { 1.2, 50.2 }, WaitForValues(rpc, 1.2));

                Assert.Equal(RPC_CallbackResult.Success, rpc.PerformCommand(RPC_CallBackCommand.StopSyncRTFDB, ref value));
                results.Add(1.3, 50.4);
                Thread.Sleep(200);
                value = "unchanged";
                Assert.Equal(RPC_CallbackResult.Success, rpc.GetItem(RPC_CallBackItem.RTFDB_SyncValues, ref value));
                Assert.Equal("unchanged", value);
                new DataManagerClass().PoolEntries[results.Name].RemoveDataSource(results);
            }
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
    }
}
