using System;
using System.Collections.Generic;
using Perception.MU.Calculations;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Calculator of electrical (DC or AC) power: P = Uin * Iin * cos(Fi), the range U_Range * I_Range,
    /// and the uncertainty of the phases the page sets (MU_ElectricalMultiPhasePower).
    /// </summary>
    public class ACDCCalculator : Calculator
    {
        public ACDCCalculator()
        {
            F = 0;
            Fi = 0;
        }

        /// <summary>Voltage, V</summary>
        public double Uin { get; set; }
        /// <summary>Current, A</summary>
        public double Iin { get; set; }
        /// <summary>Voltage range, V</summary>
        public double U_Range { get; set; }
        /// <summary>Current range, A</summary>
        public double I_Range { get; set; }
        /// <summary>Current range at the recorder input</summary>
        public double I_RangeRecorder { get; set; }
        /// <summary>Shunt of the current amplifier</summary>
        public double I_Amplifier_Shunt { get; set; }
        /// <summary>Signal frequency, Hz</summary>
        public double F { get; set; }
        /// <summary>Filter cut-off frequency, Hz</summary>
        public double Fc { get; set; }
        /// <summary>Phase shift between voltage and current, rad</summary>
        public double Fi { get; set; }
        /// <summary>The phases whose power uncertainty is combined</summary>
        public List<Phase> Phases { get; set; }

        /// <summary>
        /// The inputs are checked by the page (input signals, then settings) before the power and its
        /// uncertainty are calculated; every end raises OnCalculationFinished.
        /// </summary>
        public override bool Execute()
        {
            if (!base.Execute())
                return false;
            bool error = false;
            string msg = string.Empty;
            string title = string.Empty;
            OnInputSignalsComplete(this, ref error, ref msg, ref title);
            if (error)
            {
                OnCalculationFinished(this, error, msg, title);
                return false;
            }
            P = Uin * Iin * Math.Cos(Fi);
            P_Range = U_Range * I_Range;
            SetProgress(11);
            OnSettingsComplete(this, ref error, ref msg, ref title);
            if (error)
            {
                OnCalculationFinished(this, error, msg, title);
                return false;
            }
            SetProgress(22);
            var uncertainty = new MU_ElectricalMultiPhasePower(Phases ?? new List<Phase>());
            string calcMsg;
            if (!uncertainty.Calculate(P, out calcMsg))
            {
                OnCalculationFinished(this, true, calcMsg, string.Empty);
                return false;
            }
            _P_Uncertainty_Rel = uncertainty.Relative_Measurement_Uncertainty;
            _P_Uncertainty_Rel_Stat = uncertainty.Relative_Statistical_Error;
            _P_Uncertainty_Rel_Systematic = uncertainty.Relative_Systematic_Error;
            _P_Uncertainty_Abs = uncertainty.Absolute_Measurement_Uncertainty;
            SetProgress(100);
            OnCalculationFinished(this, false, string.Empty, string.Empty);
            return true;
        }
    }
}
