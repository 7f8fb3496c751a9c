/*
 * Estimates the relative statistical uncertainty of a torque reading from a torque sensor's
 * data-sheet figures, the measuring range, the operating temperature span and an irregularity
 * stress percentage. Calculate accepts only T10 and T12 sensors, and both branches apply the same
 * steps. Six absolute contributions in Nm are derived, each scaled by the rectangular factor,
 * combined by root sum of squares and divided by Torque. The sensor supplies its linearity,
 * temperature drift and offset figures through methods that can fail; any failure ends the
 * calculation with false and a resource message. The systematic error is reported as 0 on every
 * path.
 */
using Perception.MU.Interfaces;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Class for torque sensors
    /// </summary>
    class MU_TorqueSensor : Base_Measurement_Uncertainty
    {
        /// <summary>
        /// Stores torque sensor description.
        /// </summary>
        TorqueSensor _torqueSensor;

        /// <summary>
        /// Stores torque (Nm).
        /// </summary>
        double _torque;

        /// <summary>
        /// Stores torque of nominal value (Nm).
        /// </summary>
        double _torque_Nom;

        /// <summary>
        /// Stores torque measuring range maximum.
        /// </summary>
        double _torque_RangeMax;

        /// <summary>
        /// Stores torque measuring range minimum.
        /// </summary>
        double _torque_RangeMin;

        /// <summary>
        /// Stores irregularity stress.
        /// </summary>
        double _irregStress = 10;

        /// <summary>
        /// Temperature in Kelvin, minimum
        /// </summary>
        double _temperature_Min_K = 20 + 273.15;

        /// <summary>
        /// Temperature in Kelvin, maximum
        /// </summary>
        double _temperature_Max_K = 30 + 273.15;

        /// <summary>
        /// Initializes a new instance of the <see cref="MU_TorqueSensor"/> class.
        /// </summary>
        /// <param name="torqueSensor">Torque sensor.</param>
        /// <param name="torque">Torque (Nm)</param>
        /// <param name="torque_Nom">Nominal torque (Nm).</param>
        /// <param name="irregStress">Irregularity stress in %.</param>
        /// <param name="torque_RangeMin">Minimum torque measuring range (Nm).</param>
        /// <param name="torque_RangeMax">Maximum torque measuring range (Nm).</param>
        /// <param name="temperature_Max_K">Maximum temperature (K).</param>
        /// <param name="temperature_Min_K">Minimum temperature (K).</param>
        public MU_TorqueSensor(TorqueSensor torqueSensor, double torque, double torque_Nom, double irregStress, double torque_RangeMin, double torque_RangeMax, double temperature_Max_K, double temperature_Min_K)
        {
            // Values go through the private setters, which raise PropertyChanged only when a value
            // differs from the current field. Passing a value equal to a field default, such as 10
            // for irregularity stress, therefore raises no notification.
            TorqueSensor = torqueSensor;
            Torque = torque;
            Torque_Nom = torque_Nom;
            IrregStress = irregStress;
            Torque_RangeMin = torque_RangeMin;
            Torque_RangeMax = torque_RangeMax;
            Temperature_Max_K = temperature_Max_K;
            Temperature_Min_K = temperature_Min_K;
        }

        /// <summary>
        /// Gets/sets the torque sensor description.
        /// </summary>
        public TorqueSensor TorqueSensor
        {
            get { return _torqueSensor; }
            private set
            {
                // Compares references, so assigning the same sensor object again does nothing.
                if (value == _torqueSensor)
                    return;

                _torqueSensor = value;
                NotifyPropertyChanged(nameof(TorqueSensor));
            }
        }
        
        /// <summary>
        /// Gets/sets the torque (Nm).
        /// </summary>
        public double Torque
        {
            get { return _torque; }
            private set
            {
                if (value == _torque)
                    return;

                _torque = value;
                NotifyPropertyChanged(nameof(Torque));
            }
        }

        /// <summary>
        /// Gets/sets nominal torque (Nm).
        /// </summary>
        public double Torque_Nom
        {
            get { return _torque_Nom; }
            private set
            {
                if (value == _torque_Nom)
                    return;

                _torque_Nom = value;
                NotifyPropertyChanged(nameof(Torque_Nom));
            }
        }

        /// <summary>
        /// Gets/sets torque maximum range (Nm).
        /// </summary>
        public double Torque_RangeMax
        {
            get { return _torque_RangeMax; }
            private set
            {
                if (value == _torque_RangeMax)
                    return;

                _torque_RangeMax = value;
                NotifyPropertyChanged(nameof(Torque_RangeMax));
            }
        }

        /// <summary>
        /// Gets/sets torque minimum range (Nm).
        /// </summary>
        public double Torque_RangeMin
        {
            get { return _torque_RangeMin; }
            private set
            {
                if (value == _torque_RangeMin)
                    return;

                _torque_RangeMin = value;
                NotifyPropertyChanged(nameof(Torque_RangeMin));
            }
        }

        /// <summary>
        /// Gets/sets the irregularity stress.
        /// </summary>
        public double IrregStress
        {
            get { return _irregStress; }
            private set
            {
                if (value == _irregStress)
                    return;

                _irregStress = value;
                NotifyPropertyChanged(nameof(IrregStress));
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
        /// Calculates relative statistical uncertainty and relative systematic error for .
        /// </summary>
        /// <param name="relative_Statistical_Error">Returns the relative statistical uncertainty.</param>
        /// <param name="relative_Systematic_Error">Returns the relative systematic error.</param>
        /// <param name="errorMessage">Returns an error message if not successful.</param>
        /// <returns>Returns true, if successful.</returns>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = string.Empty;
            // The statistical error starts as NaN, so every failed return reports NaN; the
            // systematic error stays 0 whether or not the calculation succeeds.
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = 0;


            // A null sensor is rejected before any of its members is read.
            if (TorqueSensor == null)
            {
                // No torque sensor
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_SENSOR;
                return false;
            }

            // T10 and T12 are handled in separate branches that perform the same steps. Any other
            // sensor type falls through to the unsupported-sensor error.
            if (TorqueSensor.TorqueSensorType == TorqueSensorType.T10)
            {
                int r_zs_Mex;  
                // The linearity term is doubled when the range crosses zero. For example, -100 to
                // 100 Nm gives a negative product and factor 2, while 0 to 200 Nm gives a product
                // of 0 and factor 1.
                if ((Torque_RangeMax * Torque_RangeMin) >= 0)
                {
                    /* same sign <=> r_zs_Mex=1 */
                    r_zs_Mex = 1;
                }
                else
                {
                    /* different sign <=> r_zs_Mex=2 */
                    r_zs_Mex = 2;
                }


                //------ determine  Torque Linearity --------//
                double relSDofLinearity;
                // The sensor derives the relative linearity and hysteresis figure for this nominal
                // torque and range; a false return aborts with the no-linearity message.
                if (TorqueSensor.GetLinearityHysteresisError ( Torque_Nom, Torque_RangeMax, Torque_RangeMin, out relSDofLinearity) == false)
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_SENSOR_NO_LINEARITY;
                    return false;
                }

                // Scaled by the rectangular factor and the zero-crossing factor, then multiplied
                // by the nominal torque on the next line to give an absolute contribution in Nm.
                double relSDofLinearityRect = relSDofLinearity * Distribution.Rectangular * r_zs_Mex;
                double relSDofLinearityRectFNom = relSDofLinearityRect * Torque_Nom;


                //------ Torque repeatabilty --------//
                double relSDofRepeatabilityFOut = TorqueSensor.RelSDofRepeatabilityFOut;
                // Repeatability is taken relative to the full span, so a figure of 0.0001 over
                // -100 to 100 Nm contributes 0.0001 × 200 = 0.02 Nm.
                double relSDofRepeatabilityEndvalue = relSDofRepeatabilityFOut * (Torque_RangeMax - Torque_RangeMin);

                //---deltaX.TempAppl.T[tu1] Kc Drift (Temperature of application)--//  
                double Kc_Drift;
                // Temperature drift of the sensitivity; failure aborts with the Kc drift message.
                if (TorqueSensor.GetTemperatureDriftError(Torque_Nom, out Kc_Drift) == false)
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_SENSOR_NO_KC_DRIFT;
                    return false;
                }

                // The sensor's nominal temperature is in °C while the limits are in kelvin.
                // GetDeltaT converts it and takes the larger distance to either limit.
                double deltaT = MUHelper.GetDeltaT(TorqueSensor.NominalTemperature, Temperature_Max_K, Temperature_Min_K);

                double relSDofKcDrift = Distribution.Rectangular * Kc_Drift * deltaT ;
                // The sensitivity drift scales with the actual torque, whereas the offset drift
                // below scales with the nominal torque.
                double relSDofKcDriftFout = relSDofKcDrift * Torque;

                //---- Ko Drift (temperature of ambience)----//
                double Ko_Drift;
                // Temperature drift of the zero point; failure aborts with the K0 drift message.
                if (TorqueSensor.GetTemperatureOffsetError(Torque_Nom, out Ko_Drift) == false)
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_SENSOR_NO_K0_DRIFT;
                    return false;
                }

                double relSDofKoDrift = Distribution.Rectangular * Ko_Drift * deltaT ;
                double relSDofKoDriftFNom = relSDofKoDrift * Torque_Nom;


                // torque sensors sensitivity and tolerance
                double senstol = TorqueSensor.SensitivityTolerance;     
                double senstolRect = Distribution.Rectangular * senstol;
                // The sensitivity tolerance also acts on the measured torque rather than the
                // nominal one.
                double senstolRectFout = senstolRect * Torque;


                // parasitic load ------------------------

                double parl = TorqueSensor.GetParasiticLoadEffect(Torque_Nom);

                // IrregStress is a percentage, so dividing by 100 turns it into a fraction. A
                // parasitic effect of 0.02 with 10 % stress gives 0.02 × 0.577 × 10 / 100 ≈
                // 0.00115, which is then multiplied by the nominal torque.
                double parlRect_irregStress = (parl * Distribution.Rectangular * IrregStress) / MUHelper.PERCENTAGE;
                double parlRect_irregStressFNom = parlRect_irregStress * Torque_Nom;

                // All six contributions are in Nm and are combined as independent components. For
                // example, contributions of 0.3 and 0.4 Nm with the rest zero give 0.5 Nm.
                double thorStatisticalUncertainty = MUHelper.SQRT( relSDofLinearityRectFNom,
                                                                relSDofRepeatabilityEndvalue,
                                                                relSDofKcDriftFout,
                                                                relSDofKoDriftFNom,
                                                                   senstolRectFout,
                                                                   parlRect_irregStressFNom);

                    // Dividing by the actual torque makes the result relative: 0.5 Nm at 50 Nm
                    // gives 0.01. A Torque of 0 makes the result infinite or NaN.
                    relative_Statistical_Error = thorStatisticalUncertainty / Torque;
            }

            // ---------------------- T12 sensors ---------------------------------------------

            else if (TorqueSensor.TorqueSensorType == TorqueSensorType.T12)
            { 
            
                // Same zero-crossing factor as in the T10 branch.
                int r_zs_Mex;  
                if ((Torque_RangeMax * Torque_RangeMin) >= 0)
                {
                    /* same sign <=> r_zs_Mex=1 */
                    r_zs_Mex = 1;
                }
                else
                {
                    /* different sign <=> r_zs_Mex=2 */
                    r_zs_Mex = 2;
                }

                //------ determine  Torque Linearity --------//
                double relSDofLinearity;
                // From here the T12 branch matches the T10 branch term by term, so both sensor
                // types give the same result for the same inputs and sensor figures.
                if (TorqueSensor.GetLinearityHysteresisError(Torque_Nom, Torque_RangeMax, Torque_RangeMin, out relSDofLinearity) == false)
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_SENSOR_NO_LINEARITY;
                    return false;
                }

                double relSDofLinearityRect = relSDofLinearity * Distribution.Rectangular * r_zs_Mex;
                double relSDofLinearityRectFNom = relSDofLinearityRect * Torque_Nom;


                //------ Torque repeatabilty --------//
                double relSDofRepeatabilityFOut = this.TorqueSensor.RelSDofRepeatabilityFOut;
                double relSDofRepeatabilityEndvalue = relSDofRepeatabilityFOut * (Torque_RangeMax - Torque_RangeMin);

                //---deltaX.TempAppl.T[tu1] Kc Drift (Temperature of application)--//  
                double Kc_Drift;
                if (TorqueSensor.GetTemperatureDriftError(Torque_Nom, out Kc_Drift) == false)
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_SENSOR_NO_KC_DRIFT;
                    return false;
                }

                // Same temperature span as in the T10 branch, shared by both drift terms.
                double deltaT = MUHelper.GetDeltaT(TorqueSensor.NominalTemperature, Temperature_Max_K, Temperature_Min_K);

                double relSDofKcDrift = Distribution.Rectangular * Kc_Drift * deltaT;
                double relSDofKcDriftFout = relSDofKcDrift * Torque;

                //---- Ko Drift (temperature of ambience)----//
                double Ko_Drift;
                if (TorqueSensor.GetTemperatureOffsetError(Torque_Nom, out Ko_Drift) == false)
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_SENSOR_NO_K0_DRIFT;
                    return false;
                }

                double relSDofKoDrift = Distribution.Rectangular * Ko_Drift * deltaT;
                double relSDofKoDriftFNom = relSDofKoDrift * Torque_Nom;


                // torque sensors sensitivity and tolerance
                double senstol = TorqueSensor.SensitivityTolerance;
                double senstolRect = Distribution.Rectangular * senstol;
                double senstolRectFout = senstolRect * Torque;


                // parasitic load ------------------------

                double parl = TorqueSensor.GetParasiticLoadEffect(Torque_Nom);
                // Irregularity stress is again converted from percent before scaling by the
                // nominal torque.
                double parlRect_irregStress = (parl * Distribution.Rectangular * IrregStress) / MUHelper.PERCENTAGE;
                double parlRect_irregStressFNom = parlRect_irregStress * Torque_Nom;

                double thorStatisticalUncertainty = MUHelper.SQRT(  relSDofLinearityRectFNom,
                                                                    relSDofRepeatabilityEndvalue,
                                                                    relSDofKcDriftFout,
                                                                    relSDofKoDriftFNom,
                                                                    senstolRectFout,
                                                                    parlRect_irregStressFNom);

                // Same relative result as in the T10 branch; a Torque of 0 again gives infinity or
                // NaN.
                relative_Statistical_Error = thorStatisticalUncertainty / Torque;
            }
            else
            {
                // Invalid sensor type
                errorMessage = string.Format(Properties.Resources.IDS_MU_ERROR_UNSUPPORTED_SENSOR, TorqueSensor.TorqueSensorType);
                // The format argument is the sensor type, so the message names the type that was
                // rejected.
                return false;
            }

            // Reached only after the T10 or T12 branch completes all its steps.
            return true;
        }
    }
}
