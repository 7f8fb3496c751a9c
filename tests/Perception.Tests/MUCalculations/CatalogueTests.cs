/*
 * Checks that the measurement-uncertainty catalogues (recorders, LEMs, BELROFEN sensors, burden
 * resistors and torque sensors) load their data sheets. It also checks how a single sheet is read
 * from a temporary file. Each test's constructor calls MUSetupBesideAssembly.Ensure so that the
 * sheets are in place before any catalogue singleton is first used.
 */
using System.IO;
using Perception.MU.Calculations;
using Perception.MU.Interfaces;
using Xunit;

namespace Perception.Tests.MUCalculations
{
    public class CatalogueTests
    {
        public CatalogueTests()
        {
            MUSetupBesideAssembly.Ensure();
        }

        [Fact]
        public void CataloguesReadTheirDataSheetsBesideTheAssembly()
        {
            Recorder gn610 = Recorders.Instance.GetRecorderByType(RecorderType.GN610);
            Assert.NotNull(gn610);
            Assert.Equal("V", gn610.CurrentRange.Unit);
            Assert.Equal(7, gn610.VoltageRange.Count);
            Assert.Equal("A", Recorders.Instance.GetRecorderByName("GN310B").CurrentRange.Unit);

            LEM lem = LEMS.Instance.GetLEMByName("IT600-S");
            // The expected DC maximum is 600 × √2 ≈ 848.528, compared to 9 decimal places.
            Assert.Equal(600 * System.Math.Sqrt(2), lem.RangeMax_DC, 9);
            Assert.Equal(1500, lem.CurrentFactor);

            BELROFENSensor ct = BELROFENSensors.Instance.GetBELROFENSensorByName("CTS200ID");
            Assert.Equal(0.000015, ct.OffCurr, 15);
            Assert.True(ct.TemperatureRelated);

            Assert.Equal(1.0, BurdenResistors.Instance.GetBurdenResistorsByName("HBR 1.0Ω").Resistance);

            TorqueSensor flange = TorqueSensors.Instance.GetTorqueSensorByName("T12HP-u Accurate");
            Assert.Equal(TorqueSensorType.T12, flange.TorqueSensorType);
            // The flange lists 1024 pulses per revolution for nominal torque 500. Nominal torque
            // 300 gives an empty list rather than failing.
            Assert.Equal(new[] { 1024.0 }, flange.GetPulsesPerRevolution(500));
            Assert.Empty(flange.GetPulsesPerRevolution(300));
            flange.NominalTorque = 500;
            // With nominal torque 500, the flange's lateral limit force reads 2000 through the
            // interface.
            Assert.Equal(2000, ((ITorqueSensor)flange).LateralLimitForce);
        }

        [Fact]
        public void DataSheetNumbersTakeCommaOrDotAndDropTheirUnit()
        {
            string file = Path.GetTempFileName();
            try
            {
                // The sheet has semicolon-separated name and value lines. It shows a comma decimal
                // ("0,5"), a dot decimal followed by a unit and a trailing separator ("12.5 V;"),
                // and a line starting with // that must be skipped. Resistance staying 0.5 shows
                // that the 9 was ignored.
                File.WriteAllText(file, "Type;BurdenResistor\r\nName;\"HBR 0.5\"\r\nResistance;0,5\r\nContinuousPower;12.5 V;\r\n// Resistance;9\r\n");
                var resistor = new BurdenResistor("R0");
                Assert.True(resistor.ReadFromFile("BurdenResistor", file, out string msg), msg);
                Assert.Equal("HBR 0.5", resistor.Name);
                Assert.Equal(0.5, resistor.Resistance);
                Assert.Equal(12.5, resistor.ContinuousPower);
                // PulsePower does not appear in the sheet, so it stays NaN.
                Assert.True(double.IsNaN(resistor.PulsePower));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DataSheetOfAnotherKindIsRejected()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "Type;LEM\r\nName;X\r\n");
                // A sheet whose Type line says LEM is rejected by a Recorder, and the message
                // names the expected kind.
                Assert.False(new Recorder("GN0").ReadFromFile(file, out string msg));
                Assert.Contains("not related to 'Recorder'", msg);

                // This sheet lacks a Name line, so the read fails even though the type matches.
                File.WriteAllText(file, "// no name\r\nType;Recorder\r\nModel;GN610\r\n");
                var recorder = new Recorder("GN0");
                Assert.False(recorder.ReadFromFile(file, out msg));
                // After a failed read, the recorder keeps type None and the "A" unit on its
                // current range.
                Assert.Equal(RecorderType.None, recorder.RecorderType);
                Assert.Equal("A", recorder.CurrentRange.Unit);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
