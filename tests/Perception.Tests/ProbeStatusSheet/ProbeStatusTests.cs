/*
 * Tests the probe-status sheet against one fake probe. For each test the constructor connects a
 * freshly named mainframe, adds recorder Rec1 with channel Probe1 to the GroupAll group, and puts
 * fixed readings into the data pool. Open shows a SheetControl in a form. The tests then click its
 * menu and toolbar items and read cells of the grid row "Rec1 / Probe1". Other tests copy the
 * sheet's menus into a main window, or save and restore the sheet to check that the unit, header
 * and settings choices survive. Dispose removes the recorder from the group and disposes the form,
 * so later tests do not see this probe.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DataSrcManager;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Sheets.ProbeStatus;
using Perception.Sheets.ProbeStatus.Status_Control;
using Perception.Tests.Sheets;
using Xunit;

namespace Perception.Tests.ProbeStatusSheet
{
    public class ProbeStatusTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own eight-hex-digit
        /// mainframe name, and its pool entry names do not clash with those of other tests.
        /// </summary>
        private readonly string _mainframe = "MF" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly CtrlGroup _group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
        private readonly DataManager _pool = new DataManagerClass();
        private readonly CtrlRecorder _recorder;
        private Form _form;

        public ProbeStatusTests()
        {
            CtrlMainFrame mainframe;
            CtrlAcquisitionSystemFactory.Create().Configuration.Add(_mainframe).Connect(null, null, null, out mainframe);
            _recorder = mainframe.Recorders.Add("Rec1");
            _recorder.Channels.Add("Probe1");
            // The recorder joins the system-wide GroupAll group; Dispose must take it out again or
            // it stays there for the tests that follow.
            _group.Recorders.Add(_recorder);
            // The readings are fixed here: 25 °C, serial P-0815, 1.0 mW received and 0.0 mW sent
            // on the optical link.
            Pool("Temperature", 25.0);
            Pool("SerialNumber", "P-0815");
            Pool("SFP.RxPower", 1.0);
            Pool("SFP.TxPower", 0.0);
        }

        public void Dispose()
        {
            _group.Recorders.Remove(_recorder);
            if (_form != null)
                _form.Dispose();
        }

        private void Pool(string reading, object value)
        {
            // The pool name is built as "Hardware.<mainframe>.Rec1.Probe1.<reading>", for example
            // "Hardware.<mainframe>.Rec1.Probe1.Temperature".
            string name = "Hardware." + _mainframe + ".Rec1.Probe1." + reading;
            _pool.PoolEntries[name].DataSource = new PoolValueSource(name, value);
        }

        private SheetControl Open(UserMode mode)
        {
            // Only the last form is kept in _form. Every test opens the sheet once, and restored
            // sheets are disposed by the test itself.
            var sheet = (SheetControl)SheetHost.Open(typeof(SheetControl), new TestProgram(mode));
            _form = SheetHost.Show(sheet);
            return sheet;
        }

        private static DataGridView Grid(Control sheet)
        {
            return sheet.Controls.OfType<RemoteProbeStatusControl>().Single().dataGridView;
        }

        private DataGridViewRow Row(Control sheet)
        {
            // The row is found by its header text, which is the recorder and channel names joined
            // by " / ". Single fails if there is no such row or more than one.
            return Grid(sheet).Rows.Cast<DataGridViewRow>().Single(r => (string)r.HeaderCell.Value == "Rec1 / Probe1");
        }

        private static ToolStripMenuItem Item(ISheet sheet, string name)
        {
            ToolStripMenuItem[] top = sheet.GetDynamicMenu().OfType<ToolStripMenuItem>().ToArray();
            // The search goes only one level deep: the top items and their direct drop-down items.
            // A missing or repeated name makes Single throw.
            return top.Concat(top.SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>())).Single(i => i.Name == name);
        }

        [Fact]
        public void UnitSwitchesChangeTheReadingsShownAndAreRestoredWithTheWorkbench()
        {
            SheetControl sheet = Open(UserMode.Normal);
            Assert.Equal(InitializeState.PostLoading, sheet.InitializeState);
            Assert.Equal("P-0815", Row(sheet).Cells["SerialNumber"].Value);
            // Both sides are formatted with "0.0" in the current culture, so the comparison holds
            // for any decimal separator.
            Assert.Equal(25.0.ToString("0.0"), Row(sheet).Cells["Temperature"].Value);

            Item(sheet, "fahrenheitToolStripMenuItem").PerformClick();
            // 25 °C in Fahrenheit is 25 × 9 / 5 + 32 = 77.
            Assert.Equal(77.0.ToString("0.0"), Row(sheet).Cells["Temperature"].Value);
            Assert.True(Item(sheet, "fahrenheitToolStripMenuItem").Checked);
            Item(sheet, "kelvinToolStripMenuItem").PerformClick();
            // 25 °C in Kelvin is 25 + 273.15 = 298.15, formatted the same way as the cell.
            Assert.Equal(298.15.ToString("0.0"), Row(sheet).Cells["Temperature"].Value);

            // Optical power: 1 mW is 0 dBm; no light gives no dBm value.
            Assert.Equal(0.0.ToString("0.0"), Row(sheet).Cells["SFP.RxPower"].Value);
            // The zero-power reading shows this resource-key text instead of a number.
            Assert.Equal("IDS_NO_FIBER_CONNECTED", Row(sheet).Cells["SFP.TxPower"].Value);
            Item(sheet, "mWToolStripMenuItem").PerformClick();
            // After switching to mW the raw pooled value 1.0 is shown unchanged.
            Assert.Equal(1.0.ToString("0.0"), Row(sheet).Cells["SFP.RxPower"].Value);

            // SaveAndRestore gives back a new sheet. It must be initialized again with a program
            // before its menus and grid are checked.
            ISheet restored = SheetHost.SaveAndRestore(sheet);
            restored.Initialize(new TestProgram(UserMode.Normal));
            Assert.True(Item(restored, "kelvinToolStripMenuItem").Checked);
            Assert.True(Item(restored, "mWToolStripMenuItem").Checked);
            Assert.Equal(298.15.ToString("0.0"), Row((Control)restored).Cells["Temperature"].Value);
            ((Control)restored).Dispose();
        }

        [Fact]
        public void TheMainWindowShowsTheSheetsMenuAndToolbarAndTheirClicksReachTheSheet()
        {
            SheetControl sheet = Open(UserMode.Normal);
            using (var window = new Form())
            {
                // The bar manager needs a form and a main menu bar before its Begin/EndInit pair,
                // and only then is it handed to DXperience.
                var bars = new Perception.DXperience.BarManagerPlus { Form = window };
                bars.MainMenu = new DevExpress.XtraBars.Bar(bars, "Main menu");
                bars.BeginInit();
                bars.EndInit();
                var dx = new Perception.DXperience.DXperience(window);
                dx.SetDXperience(bars, null, null);

                // The sheet's dynamic menu is copied into the window's sheet menu. The click on
                // the copied Fahrenheit item below still changes the sheet's grid, which shows
                // that the copies pass their clicks on to the sheet.
                dx.MenuBars.CopyMenus(sheet);
                Assert.True(dx.MenuBars.SheetMenu.Available);
                ToolStripMenuItem units = dx.MenuBars.SheetMenu.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Name == "temperatureUnitsToolStripMenuItem");
                ToolStripMenuItem fahrenheit = units.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Name == "fahrenheitToolStripMenuItem");
                fahrenheit.PerformClick();
                Assert.True(fahrenheit.Checked);
                Assert.Equal(77.0.ToString("0.0"), Row(sheet).Cells["Temperature"].Value);
                // The sheet toolbar must hold exactly these two buttons, in this order.
                Assert.Equal(new[] { "showHeaderToolStripButton", "showSettingsToolStripButton" },
                    dx.MenuBars.SheetToolBar.Items.Cast<ToolStripItem>().Select(i => i.Name));

                // A sheet without its own items leaves nothing behind.
                dx.MenuBars.CopyMenus(null);
                Assert.False(dx.MenuBars.SheetMenu.Available);
                Assert.Empty(dx.MenuBars.SheetToolBar.Items);
            }
        }

        [Fact]
        public void SettingsModeShowsTheLinkColumnsAndHeaderModeFollowsMenuAndToolbar()
        {
            SheetControl sheet = Open(UserMode.Normal);
            DataGridView grid = Grid(sheet);
            // In the default mode the SFP.RxPower column is hidden.
            Assert.False(grid.Columns["SFP.RxPower"].Visible);
            ToolStripDropDownButton settings = sheet.GetDynamicToolBar().OfType<ToolStripDropDownButton>().Single(b => b.Name == "showSettingsToolStripButton");
            // Clicking the advanced entry in the toolbar drop-down also checks the matching menu
            // item, so the two controls stay in step.
            settings.DropDownItems.Cast<ToolStripItem>().Single(i => i.Name == "showAdvancedToolStripButtonItem").PerformClick();
            Assert.True(grid.Columns["SFP.RxPower"].Visible);
            Assert.True(Item(sheet, "showAdvancedToolStripMenuItem").Checked);

            RemoteProbeStatusControl control = sheet.Controls.OfType<RemoteProbeStatusControl>().Single();
            Item(sheet, "showTextOnlyToolStripMenuItem").PerformClick();
            Assert.Equal(ShowHeader.Text, control.HeaderType);
            // Text-only mode sets the control's text flag and clears its image flag.
            Assert.True(control.m_showText && !control.m_showImage);
        }

        [Fact]
        public void HeaderAndSettingsModesAreRestoredWithTheWorkbench()
        {
            SheetControl sheet = Open(UserMode.Normal);
            // Both choices are changed away from their defaults before saving, so the restore has
            // something to bring back.
            Item(sheet, "showImageOnlyToolStripMenuItem").PerformClick();
            Item(sheet, "showAdvancedToolStripMenuItem").PerformClick();

            var restored = (SheetControl)SheetHost.SaveAndRestore(sheet);
            Assert.Equal(ShowHeader.Image, restored.Controls.OfType<RemoteProbeStatusControl>().Single().HeaderType);
            Assert.True(Grid(restored).Columns["SFP.RxPower"].Visible);
            restored.Dispose();
        }

        [Fact]
        public void AClientShowsNoProbes()
        {
            SheetControl sheet = Open(UserMode.Client);
            // A client sheet finishes initializing (Done instead of PostLoading) and lists no
            // probe rows.
            Assert.Equal(InitializeState.Done, sheet.InitializeState);
            Assert.Empty(Grid(sheet).Rows.Cast<DataGridViewRow>());
        }
    }
}
