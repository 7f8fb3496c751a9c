/*
 * Combines the power measurement uncertainty of several electrical phases into one relative
 * statistical error and one relative systematic error. For each Phase, DoPhaseMUCalculation builds
 * an MU_ElectricalPhasePower and evaluates it at that phase's power. Calculate then sums the
 * per-phase absolute errors and values, and divides by the total.
 */
using System;
using System.Collections.Generic;
using Perception.MU.Calculations.Properties;

namespace Perception.MU.Calculations
{
    public class MU_ElectricalMultiPhasePower : Base_Measurement_Uncertainty
    {
        #region Constructors
        /// <summary>
        /// The list reference is stored as given, so later changes the caller makes to that list
        /// are seen by Calculate.
        /// </summary>
        public MU_ElectricalMultiPhasePower(List<Phase> phases)
        {
            Phases = phases;
        }

        #endregion

        #region Properties

        private List<Phase> Phases { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Both outputs stay NaN whenever false is returned. The first phase that fails stops the
        /// loop, and its message gets the multi-phase resource name as a prefix.
        /// </summary>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;

            List<IMeasurement_Uncertainty> phase_Powers_Error = new List<IMeasurement_Uncertainty>();

            foreach (Phase phase in Phases)
            {
                IMeasurement_Uncertainty power_Error;
                if (!this.DoPhaseMUCalculation(phase, out power_Error, out errorMessage))
                {
                    errorMessage = Resources.IDS_MU_ELECTRICAL_MULTI_PHASE_POWER + " - " + errorMessage;
                    return false;
                }

                phase_Powers_Error.Add(power_Error);
            }

            double absolute_Systematic_Error = 0;
            double absolute_Statistical_Error = 0;
            double value = 0;

            // Systematic errors add linearly as absolute values, while statistical errors add in
            // quadrature. For example, phases with statistical errors 3 and 4 and systematic
            // errors -2 and 1 give sqrt(9+16) = 5 and 2 + 1 = 3.
            foreach (IMeasurement_Uncertainty phase_Powers_Error_ in phase_Powers_Error)
            {
                absolute_Systematic_Error += Math.Abs(phase_Powers_Error_.Absolute_Systematic_Error);
                absolute_Statistical_Error += phase_Powers_Error_.Absolute_Statistical_Error * phase_Powers_Error_.Absolute_Statistical_Error;

                value += phase_Powers_Error_.Value;

            }

            absolute_Statistical_Error = Math.Sqrt(absolute_Statistical_Error);

            // Both errors are relative to the summed phase values, so values 100 and 150 turn the
            // example into 3/250 = 0.012 and 5/250 = 0.02. An empty phase list gives 0/0, so both
            // results are NaN while the method still returns true.
            relative_Systematic_Error = absolute_Systematic_Error / value;
            relative_Statistical_Error = absolute_Statistical_Error / value;

            return true;
        }

        /// <summary>
        /// Phase.Power is passed to the constructor and is also the value the per-phase object is
        /// evaluated at.
        /// </summary>
        private bool DoPhaseMUCalculation(Phase phase, out IMeasurement_Uncertainty power_Error, out string errorMessage)
        {
            power_Error = new MU_ElectricalPhasePower (
                phase.RecorderType,
                phase.Current,
                phase.Current_Range,
                phase.Current_Range_Recorder,
                phase.Current_Amplifier_Shunt,
                phase.CurrentSensor,
                phase.TimeSinceCalibrationInMonths,
                phase.BurdenResistor,
                phase.F,
                phase.Fc,
                phase.Fi,
                phase.Voltage,
                phase.Voltage_Range,
                phase.Power,
                phase.PowerRange,
                phase.Temperature_Max_K,
                phase.Temperature_Min_K);

            if (!power_Error.Calculate(phase.Power, out errorMessage))
            {
                return false;
            }

            return true;
        }

        #endregion

    }
}
