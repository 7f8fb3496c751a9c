/*
 * Covers the linearization helpers and panels of the sensor sheet. A static least-squares fit is
 * checked on exact data and on data that cannot fix the curve. The tabular panel is checked for
 * how it reads, sorts and writes back a sensor's point table. The polynomial panel is checked for
 * how it pads or trims coefficients. A subclass that turns on excitation checks the graph's
 * electrical axis and its drawn curve. Reflection reaches private methods and fields of the panels
 * and the graph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Perception.MathSupport;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Sections.Linearization;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using PerceptionCommon;
using Xunit;

namespace Perception.Tests.Sensors
{
    public class LinearizationTests
    {
        [Fact]
        public void CurveFitGivesTheCoefficientsInAscendingPowers()
        {
            // y = 1 + 2x + 3x^2 at x = 0..3, as interleaved x,y pairs.
            var points = new List<double> { 0, 1, 1, 6, 2, 17, 3, 34 };
            // The four points lie exactly on the parabola. Each coefficient should therefore match
            // to 9 decimals, with the constant first.
            List<double> coefficients = LinearizationBase.FitCurveOnPoints(2, points);
            Assert.Equal(3, coefficients.Count);
            Assert.Equal(1.0, coefficients[0], 9);
            Assert.Equal(2.0, coefficients[1], 9);
            Assert.Equal(3.0, coefficients[2], 9);
        }

        [Fact]
        public void CurveFitFailsWithFewerPointsThanCoefficientsOrOnOneAbscissa()
        {
            // Two points cannot fix three coefficients, so the fit returns null.
            Assert.Null(LinearizationBase.FitCurveOnPoints(2, new List<double> { 0, 1, 1, 6 }));
            // All three points share x = 2, so x has no spread. Even a straight-line fit returns
            // null.
            Assert.Null(LinearizationBase.FitCurveOnPoints(1, new List<double> { 2, 1, 2, 6, 2, 7 }));
        }

        [Fact]
        public void TableIsReadFromTheSensorSortedAndWrittenBackAsTabular()
        {
            var sensor = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "Table", false);
            // The pairs are given out of order: (2,20), (0,0), (1,12).
            sensor.SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, new double[] { 2, 20, 0, 0, 1, 12 }, SensorLinConversionType.Tabular);
            using (var panel = new TabularLinearization(null))
            {
                panel.SetCurrentSensor(sensor);
                // The panel shows the pairs sorted by x.
                Assert.Equal(new double[] { 0, 0, 1, 12, 2, 20 }, panel.GetTabularArray(false).ToArray());

                // The sensor's table is changed after the panel has loaded it. Apply writes the
                // panel's own three sorted points, so the later {5, 50} does not survive.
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
                // A polynomial sensor has no table to show, so the panel offers the points (0,0)
                // and (1,1).
                Assert.Equal(new double[] { 0, 0, 1, 1 }, panel.GetTabularArray(false).ToArray());
            }
        }

        private static double[] ShownPolynomial(PolynomialLinearization panel, double[] coefficients)
        {
            var sensor = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "Poly", false);
            sensor.SetLinearizationSettings(SensorLinearizationType.Polynomial, coefficients, SensorLinConversionType.UseDeviationData);
            panel.ReloadSensorSettings();
            panel.SetCurrentSensor(sensor);
            // GetPolynomialArray is private and takes a single bool, so it is invoked by
            // reflection with false.
            var shown = (List<double>)typeof(PolynomialLinearization).GetMethod("GetPolynomialArray", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { false });
            return shown.ToArray();
        }

        /// <summary>
        /// The polynomial panel shows at least order 2: a line loaded after a parabola keeps no x² of it, and a polynomial
        /// longer than order 9 loses its higher terms.
        /// </summary>
        [Fact]
        public void PolynomialPanelTakesALineAfterAParabolaAndCutsATooLongPolynomial()
        {
            using (var panel = new PolynomialLinearization(null))
            {
                Assert.Equal(new double[] { 1, 2, 3 }, ShownPolynomial(panel, new double[] { 1, 2, 3 }));
                Assert.Equal(new double[] { 4, 5, 0 }, ShownPolynomial(panel, new double[] { 4, 5 }));
                double[] twelve = Enumerable.Range(1, 12).Select(i => (double)i).ToArray();
                // Order 9 means ten coefficients, so of the values 1 to 12 only 1 to 10 are shown.
                Assert.Equal(twelve.Take(10).ToArray(), ShownPolynomial(panel, twelve));
            }
        }

        private class TableWithExcitation : TabularLinearization
        {
            internal TableWithExcitation() : base(null) { }
            /// <summary>
            /// Overriding UseExcitation gives a table panel whose graph works in excitation-scaled
            /// units.
            /// </summary>
            internal override bool UseExcitation => true;
        }

        private static T Field<T>(object owner, string name)
        {
            // The walk starts at the runtime type because GetField on a derived type does not
            // return private fields of its base classes. DeclaredOnly keeps each step to the one
            // class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            // Reached only when no class in the chain declares the field.
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// A table in mV/V drawn in mV at 5 V excitation: the axis spans the table's points once scaled, and the curve fitted
        /// over the table runs through them, also in fitted (polynomial tabular) mode.
        /// </summary>
        [Fact]
        public void TableWithExcitationIsDrawnInMillivoltsAndItsFittedCurveRunsThroughThePoints()
        {
            var sensor = (Sensor)SensorManager.Instance.CreateSensor(SensorType.Voltage, "Bridge table", false);
            // The table's x values are 0, 1 and 2 mV/V, and its y values are 0, 25 and 50.
            sensor.SetLinearizationSettings(SensorLinearizationType.MultiLinearSegment, new double[] { 0, 0, 1, 25, 2, 50 }, SensorLinConversionType.Tabular);
            var excitation = new Excitation_settings();
            // SetSettings is non-public and picked by its (double, string) signature to set 5 V.
            typeof(Excitation_settings).GetMethod("SetSettings", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(double), typeof(string) }, null).Invoke(excitation, new object[] { 5.0, "V" });
            using (var panel = new TableWithExcitation())
            {
                panel.pnlGraph.ExcitationSetting = excitation;
                panel.SetCurrentSensor(sensor);
                // The technical range 0 to 50 matches the y span of the table.
                panel.SetTechnicalRanges(0, 50);
                foreach (bool fitted in new[] { false, true })
                {
                    // chkPolynomial is private. The loop draws once in plain mode and once in
                    // fitted mode, and both must give the same axis and curve.
                    Field<System.Windows.Forms.CheckBox>(panel, "chkPolynomial").Checked = fitted;
                    panel.UpdateGraph();

                    Assert.Equal(0.0, Field<double>(panel.pnlGraph, "m_dElectricalRangeMin"), 9);
                    // 2 mV/V at 5 V gives the 10 mV maximum of the axis.
                    Assert.Equal(10.0, Field<double>(panel.pnlGraph, "m_dElectricalRangeMax"), 9);
                    List<PointD> line = Field<List<PointD>>(panel.pnlGraph, "m_lstLinePoints");
                    Assert.Equal(0.0, line.First().X, 9);
                    Assert.Equal(10.0, line.Last().X, 9);
                    // In mV the points become (0,0), (5,25) and (10,50). Every point of the drawn
                    // line must therefore lie on y = 5x.
                    Assert.All(line, p => Assert.Equal(5 * p.X, p.Y, 6));
                }
            }
            // The excitation object is created outside the panel's using block, so it is disposed
            // here.
            excitation.Dispose();
        }
    }
}
