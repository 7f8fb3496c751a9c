using System;
using System.Collections.Generic;
using System.Linq;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Sections.Linearization;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.Part007
{
    public class LinearizationTests
    {
        [Fact]
        public void CurveFitGivesTheCoefficientsInAscendingPowers()
        {
            // y = 1 + 2x + 3x^2 at x = 0..3, as interleaved x,y pairs.
            var points = new List<double> { 0, 1, 1, 6, 2, 17, 3, 34 };
            List<double> coefficients = LinearizationBase.FitCurveOnPoints(2, points);
            Assert.Equal(3, coefficients.Count);
            Assert.Equal(1.0, coefficients[0], 9);
            Assert.Equal(2.0, coefficients[1], 9);
            Assert.Equal(3.0, coefficients[2], 9);
        }

        [Fact]
        public void CurveFitFailsWithFewerPointsThanCoefficientsOrOnOneAbscissa()
        {
            Assert.Null(LinearizationBase.FitCurveOnPoints(2, new List<double> { 0, 1, 1, 6 }));
            Assert.Null(LinearizationBase.FitCurveOnPoints(1, new List<double> { 2, 1, 2, 6, 2, 7 }));
        }

        [Fact]
        public void TableIsReadFromTheSensorSortedAndWrittenBackAsTabular()
        {
            var sensor = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "Table", false);
            sensor.SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, new double[] { 2, 20, 0, 0, 1, 12 }, SensorLinConversionType.Tabular);
            using (var panel = new TabularLinearization(null))
            {
                panel.SetCurrentSensor(sensor);
                Assert.Equal(new double[] { 0, 0, 1, 12, 2, 20 }, panel.GetTabularArray(false).ToArray());

                sensor.SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, new double[] { 5, 50 }, SensorLinConversionType.Tabular);
                Assert.True(panel.Apply());
            }
            sensor.GetLinearizationSettings(out SensorLinearizationType type, out Array data, out SensorLinConversionType conversion);
            Assert.Equal(SensorLinConversionType.Tabular, conversion);
            Assert.Equal(new double[] { 0, 0, 1, 12, 2, 20 }, data.Cast<double>().ToArray());
        }

        [Fact]
        public void TableOfAnotherLinearizationFallsBackToTheDefaultPoints()
        {
            var sensor = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "Poly", false);
            sensor.SetLinearizationSettings(SensorLinearizationType.Polynomial, new double[] { 1, 2 }, SensorLinConversionType.UseDeviationData);
            using (var panel = new TabularLinearization(null))
            {
                panel.SetCurrentSensor(sensor);
                Assert.Equal(new double[] { 0, 0, 1, 1 }, panel.GetTabularArray(false).ToArray());
            }
        }
    }
}
