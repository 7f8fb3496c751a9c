/*
 * Tests that harmonic-analysis data links tie each trace of a layout to the pool entry found under
 * the trace's source name. The first and third tests use small local types. Layout hands over
 * traces by name. Provider looks each name up in a dictionary and returns null when the name is
 * not there. FakeEntry counts its DataSourceChanged listeners and records every SubscribeMinMax
 * call as a child entry that keeps its arguments and a cancelled flag. The second test works on
 * the shared DataManagerClass pool instead, so it adds and removes a uniquely named entry itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataSrcManager;
using Perception.Components.HarmonicAnalysis;
using Perception.DataSrc.Core.Interfaces;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Model;
using Perception.HarmonicAnalysis.Data.Model.Data;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.HarmonicAnalysis
{
    public class HarmonicsDataLinkTests
    {
        [Fact]
        public void ControllerLinksEachTraceToItsPoolEntry()
        {
            var entries = new Dictionary<string, FakeEntry> { { "U1", new FakeEntry() }, { "U2", new FakeEntry() } };
            // The third trace has no dictionary entry, so Provider returns null for it; the
            // controller must still create a link for it.
            var layout = new Layout(new Trace("U1"), new Trace("U2"), new Trace("missing"));

            using (var controller = new HarmonicsDataController(layout, new Provider(entries)))
            {
                // The test expects one HarmonicsTraceDataLink per trace, in the order the layout
                // lists the traces.
                var links = controller.Links.Cast<HarmonicsTraceDataLink>().ToList();
                Assert.Equal(new[] { "U1", "U2", "missing" }, links.Select(l => l.Trace.SourceName));
                Assert.Same(entries["U1"].DataSource, links[0].DataSource);
                Assert.Same(entries["U2"].DataSource, links[1].DataSource);
                // A trace whose name has no pool entry keeps its link, with a null data source.
                Assert.Null(links[2].DataSource);

                int changed = 0;
                links[0].DataChanged += (s, e) => changed++;
                // Raising the entry's DataSourceChanged must reach the link's DataChanged exactly
                // once, so the link forwards the event.
                entries["U1"].RaiseDataSourceChanged();
                Assert.Equal(1, changed);
            }

            // Disposing the controller detaches the links from their entries.
            Assert.Equal(0, entries["U1"].Listeners);
        }

        [Fact]
        public void DisplayLinksTheTracesAddedToItsLayoutToTheirDataPoolEntries()
        {
            // The random suffix keeps this entry apart from any other entry in the shared pool.
            string name = "HarmonicAnalysis." + Guid.NewGuid().ToString("N");
            var source = new PoolValueSource(name, 1.0);
            // The test relies on every DataManagerClass seeing the same pool: the display must
            // find this entry, and the finally block removes it through another instance.
            new DataManagerClass().PoolEntries[name].DataSource = source;
            try
            {
                using (var display = new HarmonicAnalysisDisplay("Harmonics"))
                {
                    HADisplayLayout layout = display.DisplayModel.DisplayLayout;
                    // Adding channels to the display's own layout is enough for the controller to
                    // create links for them.
                    layout.AddChannel(layout.CreateChannel(name));
                    layout.AddChannel(layout.CreateChannel(name + ".missing"));

                    var links = display.Controller.Links.Cast<HarmonicsTraceDataLink>().ToList();
                    Assert.Equal(new[] { name, name + ".missing" }, links.Select(l => l.Trace.SourceName));
                    Assert.Same(source, links[0].DataSource);
                    Assert.Null(links[1].DataSource);
                }
            }
            finally
            {
                // Removing the entry in finally keeps it out of the pool even when an assertion
                // fails.
                new DataManagerClass().PoolEntries.Remove(name);
            }
        }

        [Fact]
        public void LiveLinkSubscribesAndCancelsOnChangeAndDispose()
        {
            var first = new FakeEntry();
            var second = new FakeEntry();
            var provider = new Provider(new Dictionary<string, FakeEntry> { { "I1", first } });

            // Creating the live link subscribes at once: the entry records exactly one
            // SubscribeMinMax call.
            var link = new HarmonicsTraceLiveDataLink(new Trace("I1"), provider);
            var sub1 = first.Subscriptions.Single();
            // The link asks for 1 result, interval 0.1, trigger mode Auto, trigger level 0 and
            // history 10.
            Assert.Equal("1 0.1 Auto 0 10", sub1.Arguments);
            // PoolEntry returns the subscription, not the entry it was given, and DataSource comes
            // from that subscription.
            Assert.Same(sub1, link.PoolEntry);
            Assert.Same(sub1.DataSource, link.DataSource);

            // Setting a new entry must cancel the old subscription, unhook the link's listener
            // from it and subscribe on the new entry.
            link.PoolEntry = second;
            Assert.True(sub1.Cancelled);
            Assert.Equal(0, sub1.Listeners);
            var sub2 = second.Subscriptions.Single();
            Assert.Same(sub2.DataSource, link.DataSource);

            // Dispose cancels the current subscription and clears Subscription to null.
            link.Dispose();
            Assert.True(sub2.Cancelled);
            Assert.Null(link.Subscription);
        }

        private class Trace : IHATrace
        {
            public Trace(string name) { SourceName = name; }
            public string SourceName { get; }
        }

        private class Layout : IHADisplayLayout
        {
            public Layout(params IHATrace[] traces) { Traces = traces; }
            public IEnumerable<IHATrace> Traces { get; }
        }

        private class Provider : IPoolEntryProvider
        {
            private readonly Dictionary<string, FakeEntry> _entries;
            public Provider(Dictionary<string, FakeEntry> entries) { _entries = entries; }
            /// <summary>
            /// Returning null for an unknown name is how the "missing" trace ends up with no data
            /// source.
            /// </summary>
            public IPoolEntryEx GetPoolEntry(string name) => _entries.TryGetValue(name, out var e) ? e : null;
        }

        private class FakeEntry : IPoolEntryMinMaxSubscription
        {
            private EventHandler _changed;
            public IDataSrc DataSource { get; } = new FakeSource();
            public string Name => string.Empty;
            /// <summary>
            /// Gives the number of handlers attached right now, or 0 once the last one is removed.
            /// </summary>
            public int Listeners => _changed?.GetInvocationList().Length ?? 0;
            public List<FakeEntry> Subscriptions { get; } = new List<FakeEntry>();
            public string Arguments { get; private set; }
            public bool Cancelled { get; private set; }

            /// <summary>
            /// Explicit accessors keep the handlers in a field that Listeners can count and
            /// RaiseDataSourceChanged can invoke.
            /// </summary>
            public event EventHandler DataSourceChanged { add { _changed += value; } remove { _changed -= value; } }
            public void RaiseDataSourceChanged() => _changed?.Invoke(this, EventArgs.Empty);
            /// <summary>
            /// These two events drop any handler, so nothing raised through them reaches a link.
            /// </summary>
            public event DataChangedHandler OnDataChanged { add { } remove { } }
            public event DataSourceChangedHandler OnDataSourceChanged { add { } remove { } }
            public void Dispose() { }

            public IPoolEntryMinMaxSubscription SubscribeMinMax(int numberOfResults, double interval, MonitorTriggerMode triggerMode, double triggerLevel, int history)
            {
                // Each subscription is a new FakeEntry with its own FakeSource, so its DataSource
                // differs from the parent's. Invariant formatting writes 0.1 the same way under
                // any culture.
                var sub = new FakeEntry { Arguments = FormattableString.Invariant($"{numberOfResults} {interval} {triggerMode} {triggerLevel} {history}") };
                Subscriptions.Add(sub);
                return sub;
            }

            public void CancelSubscription() => Cancelled = true;
            public void ModifySubscription(int numberOfResults, MonitorTriggerMode triggerMode, double interval, double triggerLevel, int history) { }
        }

        /// <summary>
        /// Returns only empty or default values; the tests compare data sources by reference alone.
        /// </summary>
        private class FakeSource : IDataSrc
        {
            public void Data(double StartTime, double EndTime, out object Data) { Data = null; }
            public DataSourceDataType DataType => default(DataSourceDataType);
            public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) { Year = YearDay = 0; Time = 0; Valid = false; }
            public object GetValueAtTime(double Time) => null;
            public string Name => "source";
            public IProperties Properties => null;
            public DataSourceStatus Status => default(DataSourceStatus);
            public IDataSweeps Sweeps => null;
            public DataSourceTimeInfo TimeInfo => default(DataSourceTimeInfo);
            public object Value => null;
            public string XUnit => "s";
            public string YUnit => "V";
        }
    }
}
