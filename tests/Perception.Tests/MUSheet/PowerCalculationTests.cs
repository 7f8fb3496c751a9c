/*
 * Runs the DC/AC, mechanical and efficiency calculators directly, without the sheet, and checks
 * each result against the matching MU calculation formula built from the same inputs. Each test
 * then publishes the result through the instance's DataSourceManager and reads it back from the
 * pool through a new DataManagerClass. Each test instance gets its own temporary folder for
 * test-data files and its own manager, and Dispose releases both. The constructor calls
 * MUSetupBesideAssembly.Ensure before any folder or calculator is created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataSrcManager;
using Perception.MU.Calculations;
using MUHelper = Perception.Sheets.MU.MUHelper;
using Perception.MU.Interfaces;
using Perception.Sheets.MU;
using Perception.Tests.MUCalculations;
using Xunit;

namespace Perception.Tests.MUSheet
{
    /// <summary>
    /// The calculators of the DC/AC and mechanical pages, fed as the pages feed them from a test-data
    /// file, give the results of the MU calculations' formulas, and the data manager publishes them to the pool.
    /// </summary>
    public class PowerCalculationTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format has no hyphens, so every test instance writes into its own folder
        /// and parallel instances cannot share files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "mu008_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Owned by this instance and disposed in Dispose, so whatever it published stays reachable
        /// through the pool only for the length of one test.
        /// </summary>
        private readonly DataSourceManager _dataSourceManager = new DataSourceManager();

        public PowerCalculationTests()
        {
            // Runs before anything else in the test, ahead of the folder, the calculators and the
            // sensor lookups.
            MUSetupBesideAssembly.Ensure();
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            _dataSourceManager.Dispose();
            // The recursive delete also removes every file written by TestData.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes the text under the instance folder and returns the full path, which is what
        /// MUHelper.GetAllText expects; writing the same name again overwrites the earlier file.
        /// </summary>
        private string TestData(string name, string text)
        {
            string file = Path.Combine(_folder, name);
            File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// A fresh DataManagerClass on each call; the tests rely on reading entries published by
        /// _dataSourceManager through it.
        /// </summary>
        private static PoolEntry Pool(string name)
        {
            return new DataManagerClass().PoolEntries[name];
        }

        [Fact]
        public void DCTestDataGivesTheMultiPhasePowerUncertaintyAndPublishesIt()
        {
            // Begins with a comment line and a "Type;DC" line, and the GetAllText call for "DC" is
            // expected to leave its message empty.
            string file = TestData("dc.txt", "// DC sample\nType;DC\nU_in;230\nI_in;10\nU_Range;500\nI_Range;20\nFc;50000\n");
            string dataset = MUHelper.GetAllText("DC", file, out string msg);
            Assert.Equal(string.Empty, msg);

            // Inputs come from the dataset by key, as a page would read them; the recorder range,
            // the shunt factor and the temperatures (303.15 K = 30 °C, 293.15 K = 20 °C) are set
            // here.
            var calculator = new ACDCCalculator
            {
                Uin = MUHelper.GetDoubleValue("U_in", dataset),
                Iin = MUHelper.GetDoubleValue("I_in", dataset),
                U_Range = MUHelper.GetDoubleValue("U_Range", dataset),
                I_Range = MUHelper.GetDoubleValue("I_Range", dataset),
                I_RangeRecorder = 20,
                I_Amplifier_Shunt = 1,
                Fc = MUHelper.GetDoubleValue("Fc", dataset),
                SelectedRecorderModel = RecorderType.GN610,
                Temperature_Max_K = 303.15,
                Temperature_Min_K = 293.15,
            };
            // Built after the initializer so that it can read the calculator's own values. The
            // last two arguments match P = 230 V × 10 A = 2300 W and a range of 500 V × 20 A =
            // 10000 W.
            calculator.Phases = new List<Phase>
            {
                new Phase(calculator.SelectedRecorderModel, calculator.Iin, calculator.I_Range, calculator.I_RangeRecorder, calculator.I_Amplifier_Shunt,
                    null, 0, null, calculator.F, calculator.Fc, calculator.Fi, calculator.Uin, calculator.U_Range,
                    calculator.Temperature_Max_K, calculator.Temperature_Min_K, 2300, 10000),
            };
            // Keeps every reported progress value; only the last one, 100, is checked.
            var progress = new List<int>();
            calculator.onProgressChanged += (s, value) => progress.Add(value);

            Assert.True(calculator.Execute());

            // The expected uncertainty comes from the formula class run on the same Phases list,
            // so any difference can only come from the calculator.
            var expected = new MU_ElectricalMultiPhasePower(calculator.Phases);
            Assert.True(expected.Calculate(2300, out msg), msg);
            Assert.Equal(2300, calculator.P, 9);
            Assert.Equal(10000, calculator.P_Range, 9);
            // The relative uncertainty is compared to 15 decimals and the absolute one to 12,
            // because the absolute value is the relative value scaled by the power.
            Assert.Equal(expected.Relative_Measurement_Uncertainty, calculator.P_Uncertainty_Rel, 15);
            Assert.Equal(expected.Absolute_Measurement_Uncertainty, calculator.P_Uncertainty_Abs, 12);
            Assert.Equal(100, progress[progress.Count - 1]);

            // Publishes under "MU.DC."; the "w" entry holds the relative uncertainty times 100, so
            // it is in percent.
            _dataSourceManager.SetPoolVariables(CalculationType.DC, calculator);
            Assert.Equal(2300.0, (double)Pool("MU.DC.P").Value, 9);
            Assert.Equal("W", Pool("MU.DC.P").Unit);
            Assert.Equal(100 * calculator.P_Uncertainty_Rel, (double)Pool("MU.DC.w").Value, 12);
            Assert.Equal(230.0, (double)Pool("MU.DC.Input.Uin").Value);
            Assert.Equal("GN610", Pool("MU.DC.Input.Recorder").Value);
            // No current sensor was given to the Phase (null), and the pool shows that as "None".
            Assert.Equal("None", Pool("MU.DC.Input.CurrentSensor").Value);
        }

        [Fact]
        public void ACCalculatorUsesThePhaseAngleAndPublishesItInDegrees()
        {
            // Fi = π/3 rad. The power is 230 × 10 × cos(π/3) = 2300 × 0.5 = 1150 W.
            var calculator = new ACDCCalculator { Uin = 230, Iin = 10, U_Range = 500, I_Range = 20, F = 50, Fc = 50000, Fi = Math.PI / 3, SelectedRecorderModel = RecorderType.GN610 };
            calculator.Phases = new List<Phase> { new Phase(RecorderType.GN610, 10, 20, 20, 1, null, 0, null, 50, 50000, Math.PI / 3, 230, 500, 303.15, 293.15, 1150, 10000) };

            Assert.True(calculator.Execute());
            Assert.Equal(1150, calculator.P, 9);

            _dataSourceManager.SetPoolVariables(CalculationType.AC, calculator);
            Assert.Equal(1150.0, (double)Pool("MU.AC.P").Value, 9);
            // The angle is published in degrees: π/3 rad becomes 60.
            Assert.Equal(60.0, (double)Pool("MU.AC.Input.Phi").Value, 9);
            Assert.Equal(50.0, (double)Pool("MU.AC.Input.F").Value);
        }

        [Fact]
        public void MechanicalCalculatorGivesTheMechanicalPowerUncertaintyAndPublishesIt()
        {
            // Taken from the sensor catalogue by name, and the same instance is passed to both the
            // calculator and the expected formula.
            TorqueSensor flange = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-u Accurate");
            var calculator = new MechanicalCalculator
            {
                SelectedRecorderModel = RecorderType.PWIII,
                TorqueSensor = flange,
                M = 250, Mnom = 500, M_RangeMax = 500, M_RangeMin = 0, n = 1500, Nnom = 3000,
                MeasuringTime = 0.01, FreqTorque = 60000,
                SpeedMeasurement = SpeedMeasurementOption.Angle, SpeedPrecision = 10, SpeedCycleFrequency = 10,
                Temperature_Max_K = 303.15, Temperature_Min_K = 293.15,
            };

            Assert.True(calculator.Execute());

            // P = 2π/60 × M × n converts RPM to rad/s: 250 N·m at 1500 RPM gives about 39270 W.
            double power = 2 * Math.PI / 60 * 250 * 1500;
            // Result arrays: value, range, absolute and relative uncertainty.
            var expected = new MU_MechanicalPowerSpeedAngle(RecorderType.PWIII, flange, 250, 500, 500, 0, 60000, 0.01, 1,
                flange, 1500, 1024, 10, 10, 10, power, 303.15, 293.15, 50000);
            Assert.True(expected.Calculate(power, out string msg), msg);
            Assert.Equal(power, calculator.P, 9);
            // The range uses the nominal torque and speed: 2π/60 × 500 × 3000 ≈ 157080 W.
            Assert.Equal(2 * Math.PI / 60 * 500 * 3000, calculator.P_Range, 9);
            // Index 3 holds the relative uncertainty and index 2 the absolute one, in the order
            // given by the result-array comment above.
            Assert.Equal(expected.Relative_Measurement_Uncertainty, calculator.PowerResults[3], 15);
            Assert.Equal(((IMeasurement_Uncertainty_Mechanical)expected).Absolute_Measurement_Uncertainty_Torque, calculator.TorqueResults[2], 12);
            Assert.Equal(((IMeasurement_Uncertainty_Mechanical)expected).Relative_Measurement_Uncertainty_Speed, calculator.SpeedResults[3], 15);

            _dataSourceManager.SetPoolVariables(CalculationType.Mechanical, calculator);
            Assert.Equal(power, (double)Pool("MU.Mechanical.P").Value, 9);
            Assert.Equal("T12HP-u Accurate", Pool("MU.Mechanical.Input.TorqueSensor").Value);
            Assert.Equal("RPM", Pool("MU.Mechanical.Input.n").Unit);
        }

        [Fact]
        public void EfficiencyIsTheSmallerOverTheLargerPowerWithTheUncertaintyOf020()
        {
            // DC side: 230 V × 10 A = 2300 W. AC side below: 230 V × 9 A = 2070 W.
            var dc = new ACDCCalculator { Uin = 230, Iin = 10, U_Range = 500, I_Range = 20, SelectedRecorderModel = RecorderType.GN610 };
            dc.Phases = new List<Phase> { new Phase(RecorderType.GN610, 10, 20, 20, 1, null, 0, null, 0, 50000, 0, 230, 500, 303.15, 293.15, 2300, 10000) };
            var ac = new ACDCCalculator { Uin = 230, Iin = 9, U_Range = 500, I_Range = 20, F = 50, SelectedRecorderModel = RecorderType.GN610 };
            ac.Phases = new List<Phase> { new Phase(RecorderType.GN610, 9, 20, 20, 1, null, 0, null, 50, 50000, 0, 230, 500, 303.15, 293.15, 2070, 10000) };
            Assert.True(dc.Execute());
            Assert.True(ac.Execute());

            // Arguments are (dc, ac); the efficiency is always the smaller power over the larger,
            // 2070 / 2300 = 0.9.
            var efficiency = new EfficiencyCalculator(dc, ac);
            Assert.True(efficiency.Execute(out string msg), msg);

            // With the first power larger, the flow is Left.
            Assert.Equal(EnergyFlow.Left, efficiency.Flow);
            Assert.Equal(0.9, efficiency.Efficiency, 12);
            // The statistical parts are combined as the root of their sum of squares and the
            // systematic parts add linearly; the expected relative uncertainty is twice the
            // statistical part plus the systematic part.
            double stat = Math.Sqrt(dc.P_Uncertainty_Rel_Stat * dc.P_Uncertainty_Rel_Stat + ac.P_Uncertainty_Rel_Stat * ac.P_Uncertainty_Rel_Stat);
            double sys = Math.Abs(dc.P_Uncertainty_Rel_Systematic) + Math.Abs(ac.P_Uncertainty_Rel_Systematic);
            Assert.Equal(2 * stat + sys, efficiency.Efficiency_Uncertainty_Rel, 12);

            // The efficiency and its uncertainties are multiplied by 100 before publishing, so η
            // is stored as 90.
            _dataSourceManager.SetEffPoolVariables(EfficiencyType.DC_AC, efficiency.Pin, efficiency.Pout, 100 * efficiency.Efficiency, 100 * efficiency.Efficiency_Uncertainty_Abs, 100 * efficiency.Efficiency_Uncertainty_Rel);
            Assert.Equal(90.0, (double)Pool("MU.Efficiency.DC_AC.η").Value, 9);
            // P2 holds the second power passed in, the AC side's 2070 W.
            Assert.Equal(2070.0, (double)Pool("MU.Efficiency.DC_AC.P2").Value, 9);

            // The other way round the energy flows right: the efficiency stays below 1.
            var back = new EfficiencyCalculator(ac, dc);
            // Swapping the arguments turns the flow to Right, while the ratio stays at 0.9.
            Assert.True(back.Execute(out msg), msg);
            Assert.Equal(EnergyFlow.Right, back.Flow);
            Assert.Equal(0.9, back.Efficiency, 12);

            // No result on one side: no efficiency.
            dc.Reset(false);
            // After Reset(false) the DC side has no result, so Execute returns false.
            Assert.False(new EfficiencyCalculator(dc, ac).Execute(out msg));
        }
    }
}
