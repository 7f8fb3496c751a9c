/*
 * Estimates the relative uncertainty of the voltage across a burden resistor that carries a
 * current sensor's output. The resistor's amplitude, temperature-coefficient, linearity and
 * load-life figures are turned into absolute values in ohms, combined by root sum of squares and
 * divided by the resistance. Calculate then combines that result with the current sensor's
 * relative statistical error by root sum of squares. The systematic error is the magnitude of the
 * sensor's relative systematic error, and a missing sensor counts as zero for both.
 */
using System;
using System.Linq;
using Perception.MU.Interfaces;
using Perception.Core.Conversion;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Class for the voltage drop over a burden resistor
    /// </summary>
    class MU_VoltageDropOverBurdenResistor : Base_Measurement_Uncertainty
    {
        /// <summary>
        /// Stores the burden resistor.
        /// </summary>
        BurdenResistor _burdenResistor;

        /// <summary>
        /// Stores the current sensor error.
        /// </summary>
        IMeasurement_Uncertainty _currentSensorError;

        /// <summary>
        /// Temperature in Kelvin, minimum
        /// </summary>
        double _temperature_Min_K = 20 + 273.15;

        /// <summary>
        /// Temperature in Kelvin, maximum
        /// </summary>
        double _temperature_Max_K = 30 + 273.15;


        /// <summary>
        /// Initializes a new instance of the <see cref="MU_VoltageDropOverBurdenResistor"/> class.
        /// </summary>
        /// <param name="burdenResistor">Burden Resistor.</param>
        /// <param name="currentSensorError">Used current sensor error.</param>
        /// <param name="temperature_Max_K">Maximum temperature in Kelvin.</param>
        /// <param name="temperature_Min_K">Minimum temperature in Kelvin.</param>
        public MU_VoltageDropOverBurdenResistor(BurdenResistor burdenResistor, IMeasurement_Uncertainty currentSensorError, double temperature_Max_K, double temperature_Min_K)
        {
            // The setters raise PropertyChanged only on change and validate nothing, so a null
            // resistor is caught only by Calculate.
            BurdenResistor = burdenResistor;
            CurrentSensorError = currentSensorError;
            Temperature_Max_K = temperature_Max_K;
            Temperature_Min_K = temperature_Min_K;
        }

        /// <summary>
        /// Gets/sets burden resistor.
        /// </summary>
        public BurdenResistor BurdenResistor
        {
            get { return _burdenResistor; }
            private set
            {
                if (value == _burdenResistor)
                    return;

                _burdenResistor = value;
                NotifyPropertyChanged(nameof(BurdenResistor));
            }
        }

        /// <summary>
        /// Gets/sets the current sensor error.
        /// </summary>
        /// <value>
        /// The current sensor error.
        /// </value>
        public IMeasurement_Uncertainty CurrentSensorError
        {
            get { return _currentSensorError; }
            private set
            {
                if (value == _currentSensorError)
                    return;

                _currentSensorError = value;
                NotifyPropertyChanged(nameof(CurrentSensorError));
            }
        }

        /// <summary>
        /// Gets/sets the minimum temperature in Kelvin.
        /// </summary>
        public double Temperature_Min_K
        {
            get { return _temperature_Min_K; }
            private set
            {
                if (value == _temperature_Min_K)
                    return;

                _temperature_Min_K = value;
                NotifyPropertyChanged(nameof(Temperature_Min_K));
            }
        }

        /// <summary>
        /// Gets/sets the maximum temperature in Kelvin.
        /// </summary>
        public double Temperature_Max_K
        {
            get { return _temperature_Max_K; }
            private set
            {
                if (value == _temperature_Max_K)
                    return;

                _temperature_Max_K = value;
                NotifyPropertyChanged(nameof(Temperature_Max_K));
            }
        }


        /// <summary>
        /// The resistor's relative figures are percentages; the Abs_ properties convert them to
        /// ohms.
        /// </summary>
        private double Rel_AmplitudeError
        {
            get { return BurdenResistor.AmplitudeError; }
        }

        private double Abs_AmplitudeError
        {
            // The amplitude error is a percentage of the resistance: 0.1 % of 10 Ω gives 0.01 Ω.
            get { return Rel_AmplitudeError * BurdenResistor.Resistance / MUHelper.PERCENTAGE; }
        }

        private double Rel_TemperatureCoefficientError
        {
            get
            {
                // SpecifiedTemperature is in °C and is converted so it can be compared with the
                // kelvin limits.
                double temperature_ReferenceK = Perception.Core.Conversion.Temperature.ConvertCelsiusToKelvin(BurdenResistor.SpecifiedTemperature);
                double dt1 = Math.Abs(Temperature_Min_K - temperature_ReferenceK);
                double dt2 = Math.Abs(Temperature_Max_K - temperature_ReferenceK);
                // The larger distance from the reference to either limit is used: a reference of
                // 23 °C with limits of 20 °C and 30 °C gives 7 K.
                double dt = Math.Max(dt1, dt2);

                // The coefficient is in ppm per kelvin, so 25 ppm/K over 7 K gives 25 × 7 × 1e-6 =
                // 1.75e-4 as a fraction.
                return BurdenResistor.TemperatureCoefficient * dt * MUHelper.PPM_FACTOR;
            }
        }

        /// <summary>
        /// This term is already a fraction, so it is multiplied by the resistance without dividing
        /// by 100.
        /// </summary>
        private double Abs_TemperatureCoefficientError
        {
            get { return Rel_TemperatureCoefficientError * BurdenResistor.Resistance; }
        }

        private double Rel_LinearityError
        {
            get { return BurdenResistor.LinearityError; }
        }

        private double Abs_LinearityError
        {
            get { return Rel_LinearityError * BurdenResistor.Resistance / MUHelper.PERCENTAGE; }
        }

        private double Rel_LoadLifeStabilityError
        {
            get { return BurdenResistor.LoadLifeStability; }
        }

        private double Abs_LoadLifeStabilityError
        {
            get { return Rel_LoadLifeStabilityError * BurdenResistor.Resistance / MUHelper.PERCENTAGE ; }
        }

        private double Abs_TotalStatisticalUncertainty
        {   
            get
            {
                // Combines the four absolute terms, all in ohms, as independent components.
                return MUHelper.SQRT( Abs_AmplitudeError,
                                      Abs_TemperatureCoefficientError,
                                      Abs_LinearityError,
                                      Abs_LoadLifeStabilityError);
            }
        }

        private double Rel_TotalStatisticalUncertainty
        {
            get
            {
                // Dividing by the resistance cancels it, so the relative result depends only on
                // the four relative figures. For example, 0.1 % and 0.05 % alone give √(0.001² +
                // 0.0005²) ≈ 0.00112.
                return Abs_TotalStatisticalUncertainty / BurdenResistor.Resistance;
            }
        }

        private double GetRel_VoltageDropUncertainty (double currentSensorStatisticalUncertainty)
        {
            // Resistor and sensor uncertainties are treated as independent and added in
            // quadrature.
            return MUHelper.SQRT(Rel_TotalStatisticalUncertainty, currentSensorStatisticalUncertainty);
        }

        private double GetAbs_VoltageDropUncertainty(double current, double CurrentFactor, double currentSensorStatisticalUncertainty)
        {
            double burdenCurrent = current * CurrentFactor;
            // Resistance times the scaled current is the nominal voltage drop; the relative
            // uncertainty is applied to it to give an absolute value in volts.
            double uncertaintyOfCurrent = BurdenResistor.Resistance * burdenCurrent;

            double voltageDropUncertainty = GetRel_VoltageDropUncertainty(currentSensorStatisticalUncertainty) * uncertaintyOfCurrent;

            return voltageDropUncertainty;
        }

        private double GetRel_SystematicError(double totalRelativeErrorCT)
        {
            // Only the magnitude of the sensor's systematic error is kept; the resistor adds no
            // systematic term.
            return Math.Abs(totalRelativeErrorCT);
        }

        private double GetAbs_SystematicError(double totalRelativeErrorCT, double current, double CurrentFactor)
        {
            double rel_Systematic_Error = GetRel_SystematicError(totalRelativeErrorCT);
            double burdenCurrent = current * CurrentFactor;
            double burdenVoltage = BurdenResistor.Resistance * burdenCurrent;

            // Absolute systematic error in volts: the relative magnitude times the nominal voltage
            // drop.
            double systematicError = rel_Systematic_Error * burdenVoltage;

            return systematicError;
        }

        /// <summary>
        /// Calculates relative statistical uncertainty and relative systematic error for .
        /// </summary>
        /// <param name="relative_Statistical_Error">Returns the relative statistical uncertainty.</param>
        /// <param name="relative_Systematic_Error">Returns the relative systematic error.</param>
        /// <param name="errorMessage">Returns an error message if not successful.</param>
        /// <returns>Returns true, if successful.</returns>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            relative_Statistical_Error = 0;
            relative_Systematic_Error = 0;


            // Checked first because every resistor-based property reads from BurdenResistor.
            if (BurdenResistor == null)
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_BURDEN;
                return false;
            }

            // A missing current sensor contributes 0, leaving only the resistor's own relative
            // uncertainty.
            relative_Statistical_Error = GetRel_VoltageDropUncertainty(CurrentSensorError != null ? CurrentSensorError.Relative_Statistical_Error : 0);
            relative_Systematic_Error = GetRel_SystematicError(CurrentSensorError != null ? CurrentSensorError.Relative_Systematic_Error : 0);

            return true;
        }

    }
}
