/*
 * Opens the MU sheet as the program does: the sheet manager finds the type among the sheet types
 * in the assembly's folder, creates it, and the test shows it in a host Form. Tests then drive it
 * through IMU (load test data, calculate, read results) and compare the results with the MU
 * calculation formulas and the pool. Each instance has its own temporary folder for test-data
 * files and destroys its sheet in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataSrcManager;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Perception.Sheets.MU;
using Perception.Tests.MUCalculations;
using Xunit;
using MUHelper = Perception.Sheets.MU.MUHelper;

namespace Perception.Tests.MUSheet
{
    /// <summary>
    /// The MU sheet as the program reaches it: found by the sheet manager through its attributes,
    /// created and shown, then driven through its caller API (IMU) with test-data files.
    /// </summary>
    public class SheetTests : IDisposable
    {
        /// <summary>
        /// One folder per instance, so test-data files of parallel instances never collide.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mu008_" + Guid.NewGuid().ToString("N"));
        private readonly Form _host = new Form();
        private readonly SheetControl _sheet;

        public SheetTests()
        {
            // Runs before the sheet types are searched and the sheet is created.
            MUSetupBesideAssembly.Ensure();
            Directory.CreateDirectory(_folder);
            // Single fails unless the search over the assembly folder yields exactly one
            // SheetControl type.
            Type sheetType = SheetManager.FindSheetTypes(Path.GetDirectoryName(typeof(SheetControl).Assembly.Location)).Single(t => t == typeof(SheetControl));
            _sheet = (SheetControl)SheetManager.Instance.Create(sheetType);
            // Hosting and showing the sheet, then pumping the message queue, lets its controls be
            // created before the tests look them up or drive them.
            _host.Controls.Add(_sheet);
            _host.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            // Destroying goes through the manager, which keeps its own list of sheets.
            SheetManager.Instance.Destroy(_sheet);
            _host.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Prepends the "Type;" line that GetAllText checks, then returns the parsed dataset text,
        /// failing the test if a message comes back.
        /// </summary>
        private string TestData(string name, string inputType, string text)
        {
            string file = Path.Combine(_folder, name);
            File.WriteAllText(file, "Type;" + inputType + "\n" + text);
            string dataset = MUHelper.GetAllText(inputType, file, out string msg);
            Assert.Equal(string.Empty, msg);
            return dataset;
        }

        /// <summary>
        /// Reads a published value through a new DataManagerClass; an emptied entry gives null.
        /// </summary>
        private static object Pool(string name)
        {
            return new DataManagerClass().PoolEntries[name].Value;
        }

        [Fact]
        public void SheetManagerListsAndOpensTheMUSheet()
        {
            // The sheet's user name is expected to be "Basic".
            Assert.Equal("Basic", _sheet.UserName);
            Assert.Contains(_sheet, SheetManager.Instance.Sheets);
            // Only checks that a menu object is returned.
            Assert.NotNull(_sheet.GetDynamicMenu());
        }

        [Fact]
        public void DCPageListsEachRecorderOnceAndTheCurrentMethodsOfTheOnePicked()
        {
            // Find with true also searches nested controls, and Single requires exactly one
            // control with that name.
            var recorders = (muSelectionInput)_sheet.Controls.Find("muSel_DCRecorder", true).Single();
            var currentMethods = (muSelectionInput)_sheet.Controls.Find("muSel_DCCurrentMethode", true).Single();
            object[] items = Enumerable.Range(0, recorders.ItemsCount).Select(recorders.GetItem).ToArray();
            // Non-Recorder items are ignored; the recorders must be exactly GN610 and GN310B, each
            // once.
            Assert.Equal(new[] { "GN610", "GN310B" }, items.OfType<Recorder>().Select(r => r.Name).ToArray());

            // FindIndex gives -1 if GN310B is missing, and the assert below then fails.
            recorders.SelectedIndex = Array.FindIndex(items, i => (i as Recorder)?.Name == "GN310B");
            // After the placeholder: the one method of GN310B's data sheet.
            Assert.Equal(new object[] { "Probe" }, Enumerable.Range(1, currentMethods.ItemsCount - 1).Select(currentMethods.GetItem).ToArray());
        }

        [Fact]
        public void DCPageComputesTheFormulaOf020AndPublishesIt()
        {
            IMU mu = _sheet;
            // GN310B with a manual 500 V range, a probe and an automatic current range: P = 400 V
            // × 5 A = 2000 W.
            string dataset = TestData("dc.txt", "DC", "Recorder;GN310B\nAmbient Units;Celsius\nAmbient Low;20\nAmbient High;30\nVoltageRangeSelection;Manually\nVoltageRange;500\nCurrent Method = Inverse;Probe\nCurrentRangeSelection;Automatically\nU_in;400\nI_in;5\nfc;500000\n");

            Assert.True(mu.LoadTestData(PageSelect.DC, dataset));
            Assert.True(mu.DoCalculations(PageSelect.DC));
            Assert.True(mu.GetPowerResults(PageSelect.DC, out double P, out double PRange, out double u, out double w));

            // Built with the values the page is expected to derive from the dataset: a 5 A current
            // range, so the power range is 500 V × 5 A = 2500 W.
            var phase = new Phase(RecorderType.GN310, 5, 5, 5, 1, null, 12, null, 0, 500000, 0, 400, 500, 303.15, 293.15, 2000, 2500);
            var expected = new MU_ElectricalMultiPhasePower(new System.Collections.Generic.List<Phase> { phase });
            Assert.True(expected.Calculate(2000, out string msg), msg);
            Assert.Equal(2000, P, 9);
            Assert.Equal(2500, PRange, 9);
            // Both uncertainties come back from GetPowerResults and are compared with the
            // formula's own results.
            Assert.Equal(expected.Absolute_Measurement_Uncertainty, u, 9);
            Assert.Equal(expected.Relative_Measurement_Uncertainty, w, 12);
            Assert.Equal(2000.0, (double)Pool("MU.DC.P"), 9);
            // The pool's "w" holds the relative uncertainty in percent.
            Assert.Equal(100 * w, (double)Pool("MU.DC.w"), 9);

            // Closing the sheet takes its values out of the pool.
            SheetManager.Instance.Destroy(_sheet);
            // After Destroy, the entry reads null.
            Assert.Null(Pool("MU.DC.P"));
        }

        [Fact]
        public void MechanicalPageComputesTheFormulaOf020WithACatalogueRecorderAndPublishesIt()
        {
            IMU mu = _sheet;
            // The dataset gives the torque frequency in kHz (60) and the measuring time 0.1 s; the
            // expected formula below takes 60000 and 0.1.
            string dataset = TestData("mech.txt", "Mechanical", "Recorder;GN310B\nTorque Sensor with speed option;Yes\nTorque Sensor;T12HP-u Accurate\nTorque Nominal Value;500Nm\nTorque Working Min Value;0\nTorque Working Max Value;500\nTorque Frequency (kHz);60\nSpeed Increments;1024\nAmbient Units;Celsius\nAmbient Low;20\nAmbient High;30\nFixedParasiticLoad;Yes\nParasiticLoad;10\nSpeed Option;N1\nTorque_in;250\nSpeed_in;3000\nt_meas;0.1\n");

            Assert.True(mu.LoadTestData(PageSelect.Mechanical, dataset));
            Assert.True(mu.DoCalculations(PageSelect.Mechanical));
            Assert.True(mu.GetPowerResults(PageSelect.Mechanical, out double P, out double PRange, out double u, out double w));

            TorqueSensor flange = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-u Accurate");
            // 2π/60 × 250 N·m × 3000 RPM ≈ 78540 W.
            double power = 2 * Math.PI / 60 * 250 * 3000;
            var expected = new MU_MechanicalPower(RecorderType.GN310, flange, 250, 500, 500, 0, 60000, 0.1, 1, flange, 3000, 1024, 0.1, 10, power, 303.15, 293.15);
            Assert.True(expected.Calculate(power, out string msg), msg);
            Assert.Equal(power, P, 9);
            // Nominal speed of option N1 at 500 Nm: 18000 RPM.
            Assert.Equal(2 * Math.PI / 60 * 500 * 18000, PRange, 6);
            Assert.Equal(expected.Absolute_Measurement_Uncertainty, u, 9);
            Assert.Equal(expected.Relative_Measurement_Uncertainty, w, 12);
            Assert.Equal(power, (double)Pool("MU.Mechanical.P"), 9);
            // As for DC, the pool holds the relative uncertainty times 100.
            Assert.Equal(100 * w, (double)Pool("MU.Mechanical.w"), 9);
        }

        [Fact]
        public void CallerAPIRefusesIncompleteTestDataAndMissingResults()
        {
            IMU mu = _sheet;
            // U_in is required: the load stops with false.
            Assert.False(mu.LoadTestData(PageSelect.DC, TestData("dc.txt", "DC", "Recorder;GN310B\nI_in;5\n")));
            // No power for "All", no efficiency before two pages have results.
            Assert.False(mu.GetPowerResults(PageSelect.All, out double P, out _, out _, out _));
            // On refusal the out power is NaN, not 0.
            Assert.True(double.IsNaN(P));
            Assert.False(mu.GetEfficiencyResults(EfficiencyType.DC_Mechanical, out _, out _, out double efficiency, out _, out _));
            // Nothing has been calculated on either page, so no efficiency exists and the out
            // value is NaN.
            Assert.True(double.IsNaN(efficiency));
        }

        [Fact]
        public void DCPageTakesTheHighestCurrentRangeOfTheRecorder()
        {
            IMU mu = _sheet;
            // I_in is 8 A, above the 5 A range used for I_in = 5 in the earlier test.
            string dataset = TestData("dc.txt", "DC", "Recorder;GN310B\nAmbient Units;Celsius\nAmbient Low;20\nAmbient High;30\nVoltageRangeSelection;Manually\nVoltageRange;500\nCurrent Method = Inverse;Probe\nCurrentRangeSelection;Automatically\nU_in;400\nI_in;8\nfc;500000\n");

            Assert.True(mu.LoadTestData(PageSelect.DC, dataset));
            Assert.True(mu.DoCalculations(PageSelect.DC));
            Assert.True(mu.GetPowerResults(PageSelect.DC, out double P, out double PRange, out double u, out double w));
            // P = 400 V × 8 A = 3200 W.
            Assert.Equal(3200, P, 9);
            // 5000 W = 500 V × 10 A, so the automatic selection moved from the 5 A range to a 10 A
            // range.
            Assert.Equal(5000, PRange, 9);
        }
    }
}
