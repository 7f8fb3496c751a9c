using System;
using System.Collections.Generic;
using Perception.MU.Calculations;
using Perception.MU.Calculations.Calculators;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Efficiency of two calculated powers and its uncertainty (MU_Efficiency). The energy flows from
    /// the larger power to the smaller one, so the efficiency is the smaller over the larger.
    /// </summary>
    public class EfficiencyCalculator
    {
        public EfficiencyCalculator(Calculator calculator1, Calculator calculator2)
        {
            Calculator1 = calculator1;
            Calculator2 = calculator2;
        }

        public Calculator Calculator1 { get; private set; }
        public Calculator Calculator2 { get; private set; }

        /// <summary>Power of the first calculator, W</summary>
        public double Pin { get; private set; } = double.NaN;
        /// <summary>Power of the second calculator, W</summary>
        public double Pout { get; private set; } = double.NaN;
        /// <summary>Left: from the first power to the second; Right: the other way.</summary>
        public EnergyFlow Flow { get; private set; } = EnergyFlow.Unknown;
        /// <summary>Efficiency (fraction)</summary>
        public double Efficiency { get; private set; } = double.NaN;
        /// <summary>Absolute uncertainty of the efficiency (fraction)</summary>
        public double Efficiency_Uncertainty_Abs { get; private set; } = double.NaN;
        /// <summary>Relative uncertainty of the efficiency (fraction of the efficiency)</summary>
        public double Efficiency_Uncertainty_Rel { get; private set; } = double.NaN;

        /// <summary>
        /// False when either power has no result.
        /// </summary>
        public bool Execute(out string msg)
        {
            msg = string.Empty;
            Pin = Calculator1.P;
            Pout = Calculator2.P;
            if (double.IsNaN(Pin) || double.IsNaN(Pout) || double.IsNaN(Calculator1.P_Uncertainty_Rel) || double.IsNaN(Calculator2.P_Uncertainty_Rel) || Pin == 0 || Pout == 0)
            {
                Flow = EnergyFlow.Unknown;
                Efficiency = Efficiency_Uncertainty_Abs = Efficiency_Uncertainty_Rel = double.NaN;
                return false;
            }
            double p1 = Math.Abs(Pin), p2 = Math.Abs(Pout);
            Flow = p1 > p2 ? EnergyFlow.Left : p1 < p2 ? EnergyFlow.Right : EnergyFlow.Equal;
            Efficiency = Flow == EnergyFlow.Right ? p1 / p2 : p2 / p1;

            var input = new CalculatedPower(Flow == EnergyFlow.Right ? Calculator2 : Calculator1);
            var output = new CalculatedPower(Flow == EnergyFlow.Right ? Calculator1 : Calculator2);
            var uncertainty = new MU_Efficiency(new List<IMeasurement_Uncertainty> { input }, new List<IMeasurement_Uncertainty> { output }, 1);
            if (!uncertainty.Calculate(Efficiency, out msg))
                return false;
            Efficiency_Uncertainty_Rel = uncertainty.Relative_Measurement_Uncertainty;
            Efficiency_Uncertainty_Abs = uncertainty.Absolute_Measurement_Uncertainty;
            return true;
        }

        /// <summary>The result of a page calculator as the uncertainty of its power.</summary>
        private class CalculatedPower : IMeasurement_Uncertainty
        {
            private readonly Calculator _calculator;

            public CalculatedPower(Calculator calculator)
            {
                _calculator = calculator;
            }

            public double Value { get { return _calculator.P; } }
            public double Relative_Measurement_Uncertainty { get { return _calculator.P_Uncertainty_Rel; } }
            public double Absolute_Measurement_Uncertainty { get { return _calculator.P_Uncertainty_Abs; } }
            public double Relative_Statistical_Error { get { return _calculator.P_Uncertainty_Rel_Stat; } }
            public double Absolute_Statistical_Error { get { return _calculator.P_Uncertainty_Rel_Stat * _calculator.P; } }
            public double Relative_Systematic_Error { get { return _calculator.P_Uncertainty_Rel_Systematic; } }
            public double Absolute_Systematic_Error { get { return _calculator.P_Uncertainty_Rel_Systematic * _calculator.P; } }

            public bool Calculate(double value, out string errorMessage)
            {
                errorMessage = string.Empty;
                return true;
            }
        }
    }
}
