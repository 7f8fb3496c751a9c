/*
 * Tests the hardware diagnostics sheet and its HardwareManager against mainframes created in the
 * shared acquisition system, with temperature and fan values placed in the data pool. Each test
 * names its mainframe with a random suffix, adds mainframes through Mainframe and pool sources
 * through Pool, and rates them with SetDiagnosticsStatus, which rates each mainframe by its worst
 * item. Controls and mainframes made by a test are kept in lists. Dispose disposes those controls
 * and takes the mainframes out of the system, so later tests start without them. Meters pick up
 * pool changes only after Application.DoEvents processes pending messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DataSrcManager;
using Perception.ILO.Engine;
using Perception.Sheets.Diagnostics.Status;
using Perception.Tests.Sheets;
using Xunit;

namespace Perception.Tests.DiagnosticsStatusSheet
{
    public class DiagnosticsStatusTests : IDisposable
    {
        /// <summary>
        /// Eight hex digits of a Guid keep this test's mainframe names apart from those of other
        /// tests in the shared system.
        /// </summary>
        private readonly string _name = "MF" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly CtrlAcquisitionSystem _system = CtrlAcquisitionSystemFactory.Create();
        private readonly List<CtrlMainFrame> _mainframes = new List<CtrlMainFrame>();
        private readonly DataManager _pool = new DataManagerClass();
        private readonly List<Control> _controls = new List<Control>();

        public void Dispose()
        {
            // Disposes every sheet host and meter the test made, then takes each created mainframe
            // out of the system's MainFrames.
            foreach (Control control in _controls)
                control.Dispose();
            foreach (CtrlMainFrame mainframe in _mainframes)
                _system.MainFrames.Remove(mainframe);
        }

        private CtrlMainFrame Mainframe(string name, bool connect = true)
        {
            CtrlMainFrame mainframe;
            // Adding the name to the configuration and connecting it yields the mainframe object.
            // It joins MainFrames only when connect is true, so a caller can prepare recorders and
            // pool entries first.
            _system.Configuration.Add(name).Connect(null, null, null, out mainframe);
            _mainframes.Add(mainframe);
            if (connect)
                _system.MainFrames.Add(mainframe);
            return mainframe;
        }

        private PoolValueSource Pool(string name, PoolEntryType type, double value)
        {
            var source = new PoolValueSource(name, value);
            // Indexing PoolEntries by name gives the entry for that name; the entry gets the given
            // type and the source that supplies its value.
            PoolEntry entry = _pool.PoolEntries[name];
            entry.EntryType = type;
            entry.DataSource = source;
            return source;
        }

        /// <summary>
        /// Walks the whole control tree depth-first, so nested controls are found too; callers then
        /// use Single to assert exactly one match.
        /// </summary>
        private static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T found in Find<T>(child))
                    yield return found;
            }
        }

        private SheetControl OpenSheet()
        {
            // Show places the sheet on a host control, and the list keeps that control for
            // disposal.
            var sheet = (SheetControl)SheetHost.Open(typeof(SheetControl), null);
            _controls.Add(SheetHost.Show(sheet));
            return sheet;
        }

        [Fact]
        public void SheetRatesTheMainframeTemperatureAgainstItsLimits()
        {
            CtrlMainFrame mainframe = Mainframe(_name);
            mainframe.Recorders.Add("RecorderA").Channels.Add("Ch1");
            // 85 is above the alarm limit, so the first rating is Critical; after the value
            // changes to 30 the rating is OK.
            PoolValueSource temperature = Pool("Hardware." + _name + ".System.Temperature", PoolEntryType.PoolEntry_NonCyclic, 85.0);

            SheetControl sheet = OpenSheet();
            Assert.Equal(InitializeState.Running, sheet.InitializeState);
            // The sheet's dynamic toolbar holds a single item, the refresh button, tagged with its
            // restriction ID.
            ToolStripItem refresh = sheet.GetDynamicToolBar().Single();
            Assert.Equal(HardwareDiagnosticsSheetRestrictionsID.Refresh, refresh.Tag);

            SideBar sideBar = Find<SideBar>(sheet).Single();
            HardwareManager hardware = sideBar.HardwareManager;
            // SetMainFrames fills the mainframe selector, which must then list this test's
            // mainframe.
            sideBar.SetMainFrames();
            Assert.Contains(_name, Find<MainframeSelector>(sideBar).Single().Names);

            hardware.SetDiagnosticsStatus();
            Assert.Equal(DiagnosticsStat.Critical, hardware.GetMainframe(_name).DiagnosticStatus);
            temperature.Value = 30.0;
            hardware.SetDiagnosticsStatus();
            Assert.Equal(DiagnosticsStat.OK, hardware.GetMainframe(_name).DiagnosticStatus);

            // Choosing the mainframe and its recorder shows a meter bound to the pool entry.
            sideBar.MainframeSelected(_name);
            Assert.Equal(new[] { "RecorderA" }, Find<RecorderSelector>(sideBar).Single().Names);
            sideBar.RecorderSelected(_name, "RecorderA");
            // The meter first reads the entry's current value of 30; it follows the change to 77
            // only after pending messages are processed.
            NumericalPoolMeter meter = Find<NumericalPoolMeter>(sheet).Single();
            Assert.Equal(30.0, meter.MeterValue);
            temperature.Value = 77.0;
            Application.DoEvents();
            Assert.Equal(77.0, meter.MeterValue);

            // Saving and restoring the sheet must give back a SheetControl.
            Assert.IsType<SheetControl>(SheetHost.SaveAndRestore(sheet));
        }

        [Fact]
        public void AMeterBoundBeforeItsEntryHasASourceShowsTheSourceOnceItArrives()
        {
            string name = "Hardware." + _name + ".System.Temperature";
            // The meter is bound by name while the entry still has no data source.
            PoolEntry entry = _pool.PoolEntries[name];
            var meter = new NumericalPoolMeter();
            _controls.Add(meter);
            meter.DataPoolVariableName = name;

            var temperature = new PoolValueSource(name, 42.0);
            // Attaching the source afterwards is enough: after DoEvents the meter shows 42, and it
            // then follows the change to 43.
            entry.DataSource = temperature;
            Application.DoEvents();
            Assert.Equal(42.0, meter.MeterValue);
            temperature.Value = 43.0;
            Application.DoEvents();
            Assert.Equal(43.0, meter.MeterValue);
        }

        [Fact]
        public void ResettingAMeterLevelInTheDesignerRestoresItsInitialLevel()
        {
            var meter = new NumericalMeter();
            _controls.Add(meter);
            double alarmLow = meter.LevelAlarmLow;
            double okLow = meter.LevelOKLow;
            System.ComponentModel.PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(meter);

            // Both levels are moved away from their initial values, then reset through the
            // property descriptors as the designer's Reset command does.
            meter.LevelAlarmLow = -50.0;
            meter.LevelOKLow = 10.0;
            properties["LevelAlarmLow"].ResetValue(meter);
            properties["LevelOKLow"].ResetValue(meter);

            Assert.Equal(alarmLow, meter.LevelAlarmLow);
            Assert.Equal(okLow, meter.LevelOKLow);
        }

        [Fact]
        public void LimitsRateWarningsAndAlarmsAndTheWorstItemRatesTheMainframe()
        {
            CtrlMainFrame mainframe = Mainframe(_name);
            CtrlRecorder recorder = mainframe.Recorders.Add("RecorderA");
            recorder.Channels.Add("Ch1");
            PoolValueSource system = Pool("Hardware." + _name + ".System.Temperature", PoolEntryType.PoolEntry_NonCyclic, 40.0);
            PoolValueSource module = Pool("Hardware." + _name + ".ModuleA.Temperature", PoolEntryType.PoolEntry_NonCyclic, 40.0);
            // The channel entry is a measured one and the others are non-cyclic; the temperatures
            // start at 40, inside every limit, and the fan at 3000.
            PoolValueSource channel = Pool("Hardware." + _name + ".RecorderA.Ch1.Temperature", PoolEntryType.PoolEntryMeasured, 40.0);
            PoolValueSource fan = Pool("Hardware." + _name + ".Fans.Speed", PoolEntryType.PoolEntry_NonCyclic, 3000.0);

            var hardware = new HardwareManager();
            try
            {
                hardware.InitHardware();
                MainframeItem item = hardware.GetMainframe(_name);
                RecorderItem recorderItem = item.GetRecorderItem("RecorderA");
                // Each call rates afresh and returns the mainframe's status, the worst of its
                // items.
                Func<DiagnosticsStat> rate = () => { hardware.SetDiagnosticsStatus(); return item.DiagnosticStatus; };
                Assert.Equal(DiagnosticsStat.OK, rate());

                // Upper limits: above 75 a warning, from 80 an alarm; lower: below 0 a warning, below -120 an alarm.
                channel.Value = 75.0;
                // Exactly 75 is still OK; 77 warns, and the recorder item is rated Warning as well
                // as the mainframe.
                Assert.Equal(DiagnosticsStat.OK, rate());
                channel.Value = 77.0;
                Assert.Equal(DiagnosticsStat.Warning, rate());
                Assert.Equal(DiagnosticsStat.Warning, recorderItem.DiagnosticStatus);
                channel.Value = 80.0;
                // Exactly 80 is already Critical; on the low side, -1 warns and -121 is an alarm.
                Assert.Equal(DiagnosticsStat.Critical, rate());
                channel.Value = -1.0;
                Assert.Equal(DiagnosticsStat.Warning, rate());
                channel.Value = -121.0;
                Assert.Equal(DiagnosticsStat.Critical, rate());
                // Putting the channel back at 40 leaves only the module and then the fan to drive
                // the next ratings.
                channel.Value = 40.0;

                // A module's temperature rates its recorder; a fan too slow rates the mainframe.
                module.Value = 79.0;
                // 79 lies between the 75 warning limit and the 80 alarm limit, and it rates the
                // mainframe through its recorder.
                Assert.Equal(DiagnosticsStat.Warning, rate());
                module.Value = 40.0;
                // A fan speed of 0.5 is an alarm, 1.5 is a warning and 3000 is OK.
                fan.Value = 0.5;
                Assert.Equal(DiagnosticsStat.Critical, rate());
                fan.Value = 1.5;
                Assert.Equal(DiagnosticsStat.Warning, rate());
                fan.Value = 3000.0;

                // An entry without a value is an alarm.
                system.Value = null;
                Assert.Equal(DiagnosticsStat.Critical, rate());
            }
            finally
            {
                // Disposing in finally releases the manager even after a failed assert.
                hardware.Dispose();
            }
        }

        private static string[] Listed(HardwareManager hardware)
        {
            // UpdateMainframes hands the listed mainframes to the callback, which keeps only their
            // physical names.
            var listed = new MainframeList();
            hardware.UpdateMainframes(listed);
            return listed.Names;
        }

        private class MainframeList : IMainframeUpdateCallback
        {
            public string[] Names { get; private set; }

            public void UpdateMainframes(System.Collections.ObjectModel.ReadOnlyCollection<MainframeItem> mainframes)
            {
                Names = mainframes.Select(m => m.PhysicalName).ToArray();
            }
        }

        [Fact]
        public void MainframesComeAndGoWithTheEngineAndOnlyThoseWithPoolEntriesAreListed()
        {
            var hardware = new HardwareManager();
            try
            {
                hardware.InitHardware();
                int changes = 0;
                // Counting HardwareChanged shows which additions and removals the manager reports.
                hardware.HardwareChanged += (s, e) => changes++;

                string bare = _name + "X";
                Mainframe(bare);
                // A mainframe without pool entries is known to the manager, but it raises no
                // change and is not listed.
                Assert.NotNull(hardware.GetMainframe(bare));
                Assert.Equal(0, changes);
                Assert.DoesNotContain(bare, Listed(hardware));

                CtrlMainFrame mainframe = Mainframe(_name, false);
                mainframe.Recorders.Add("RecorderA");
                Pool("Hardware." + _name + ".ModuleA.Temperature", PoolEntryType.PoolEntry_NonCyclic, 20.0);
                // Because a pool entry under its name exists before it joins MainFrames, the
                // addition raises one change and the mainframe is listed.
                _system.MainFrames.Add(mainframe);
                Assert.Equal(1, changes);
                Assert.Contains(_name, Listed(hardware));

                // Removing it raises a second change, and the manager no longer knows the
                // mainframe.
                _system.MainFrames.Remove(mainframe);
                Assert.Equal(2, changes);
                Assert.Null(hardware.GetMainframe(_name));
            }
            finally
            {
                hardware.Dispose();
            }
        }
    }
}
