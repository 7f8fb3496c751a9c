/*
 * Computes the measurement uncertainty of mechanical power from torque and speed when speed is
 * acquired per angle cycle rather than over a measuring time. The constructor only stores
 * settings. Calculate then builds the component models in a fixed order: the torque sensor if one
 * is present, the speed sensor if it reports SpeedOption, the torque amplifier and the angle-based
 * speed amplifier. It combines amplifier and sensor into a torque result and a speed result and
 * stores each in the NaN-initialised backing fields. It then combines torque and speed into the
 * power result, whose relative statistical and systematic errors are returned, while the stored
 * torque and speed values are read through the IMeasurement_Uncertainty_Mechanical interface.
 */
using System;
using System.Collections.Generic;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Like MU_MechanicalPower, but speed uncertainty comes from angle-cycle acquisition using
    /// precision and cycle frequency instead of a measuring time.
    /// </summary>
    public class MU_MechanicalPowerSpeedAngle : Base_Measurement_Uncertainty,
        IMeasurement_Uncertainty_Mechanical, IMeasurement_Uncertainty
    {
        #region Private fields

        // Für den Torque-Frequenzgang
        private double Torque_Frequency { get; set; } = 60000;
        /// <summary>
        /// Only passed through to MU_TorqueAmplifier. Like every initializer in this region, its
        /// default is replaced, because the only constructor assigns all of these fields.
        /// </summary>
        private int Torque_FrequencyPrescaling { get; set; } = 1;

        // Für Speed
        private double Speed_Increments { get; set; } = 1024;    // incements per revolution
        private double Speed_Precision { get; set; } = 1;    // contour line accuracy or contact accuracy
        private double Speed_CycleFrequency { get; set; } = 1;   // cycle frequency [Hz]

        // Irregularity for total mechanical power
        private double IrregStress { get; set; } = 10;    // Stress ripple in %

        // Temperaturbereich
        private double Temperature_Min_K { get; set; } = 20 + 273.15;
        /// <summary>
        /// Both temperature bounds are in kelvin and are handed to MU_TorqueSensor in the order
        /// maximum, then minimum.
        /// </summary>
        private double Temperature_Max_K { get; set; } = 30 + 273.15;
        /// <summary>
        /// The default sample rate matches the constructor default of 50000.
        /// </summary>
        private double SampleRate { get; set; } = 50000;    // SampleRate

        #endregion Private fields

        #region Backing Fields

        /// <summary>
        /// All four start as NaN. The torque pair is filled once the combined torque step succeeds,
        /// and the speed pair once the combined speed step succeeds. A failure before those steps
        /// leaves them NaN on a first run, or with the values from the previous run.
        /// </summary>
        private double _relative_Measurement_Uncertainty_Torque = double.NaN;
        private double _absolute_Measurement_Uncertainty_Torque = double.NaN;
        private double _relative_Measurement_Uncertainty_Speed = double.NaN;
        private double _absolute_Measurement_Uncertainty_Speed = double.NaN;

        #endregion Backing Fields

        #region Constructor

        /// <summary>
        /// Only stores its arguments and validates none of them, so NaN or out-of-range inputs show
        /// up only as a false return from Calculate. Power is taken as given and is not derived
        /// from torque and speed.
        /// </summary>
        public MU_MechanicalPowerSpeedAngle(Interfaces.RecorderType recorderType,
            TorqueSensor torqueSensor, double torque, double torque_Nom, double torque_RangeMax, double torque_RangeMin,
            double torque_Frequency, double torque_MeasuringTime, int torque_FrequencyPrescaling,
            TorqueSensor speedSensor, double speed,
            double speed_Increments, double speed_Precision, double speed_CycleFrequency,
            double irregStress,
            double power, double temperature_Max_K, double temperature_Min_K,
            double sampleRate = 50000)
        {
            this.RecorderType = recorderType;

            this.TorqueSensor = torqueSensor;
            this.Torque = torque;
            this.Torque_Nom = torque_Nom;
            this.Torque_RangeMax = torque_RangeMax;
            this.Torque_RangeMin = torque_RangeMin;

            this.Torque_Frequency = torque_Frequency;
            // The measuring time is used only by the torque amplifier; the speed side uses cycle
            // frequency, precision and increments instead.
            this.Torque_MeasuringTime = torque_MeasuringTime;
            this.Torque_FrequencyPrescaling = torque_FrequencyPrescaling;

            this.SpeedSensor = speedSensor;
            this.Speed = speed;
            this.Speed_Increments = speed_Increments;
            this.Speed_Precision = speed_Precision;
            this.Speed_CycleFrequency = speed_CycleFrequency;

            this.IrregStress = irregStress;

            this.Power = power;

            this.Temperature_Max_K = temperature_Max_K;
            this.Temperature_Min_K = temperature_Min_K;
            this.SampleRate = sampleRate;
        }

        #endregion Constructor

        #region Public properties

        private Interfaces.RecorderType RecorderType { get; set; }
        private TorqueSensor TorqueSensor { get; set; }
        private double Torque { get; set; }                 // [Nm]
        private double Torque_Nom { get; set; }             // [Nm]
        private double Torque_RangeMax { get; set; }        // [Nm] Größter Moment im Messbereich (auch für Offsetmethode belegt)
        private double Torque_RangeMin { get; set; }        // [Nm] Kleinster Moment im Messbereich (auch für Offsetmethode belegt)
        private double Torque_MeasuringTime { get; set; }   // [s]

        private TorqueSensor SpeedSensor { get; set; }
        private double Speed { get; set; }                 // [rpm]

        private double Power { get; set; }                 // [W]

        /// <summary>
        /// Because NaN never equals NaN, assigning NaN again still raises the change notification;
        /// any other repeated value is ignored without notifying.
        /// </summary>
        private double Relative_Measurement_Uncertainty_Torque
        {
            get { return _relative_Measurement_Uncertainty_Torque; }
            set
            {
                if (value == _relative_Measurement_Uncertainty_Torque) return;

                _relative_Measurement_Uncertainty_Torque = value;
                NotifyPropertyChanged(nameof(Relative_Measurement_Uncertainty_Torque));
            }
        }
        private double Absolute_Measurement_Uncertainty_Torque
        {
            get { return _absolute_Measurement_Uncertainty_Torque; }
            set
            {
                if (value == _absolute_Measurement_Uncertainty_Torque) return;

                _absolute_Measurement_Uncertainty_Torque = value;
                NotifyPropertyChanged(nameof(Absolute_Measurement_Uncertainty_Torque));
            }
        }
        private double Relative_Measurement_Uncertainty_Speed
        {
            get { return _relative_Measurement_Uncertainty_Speed; }
            set
            {
                if (value == _relative_Measurement_Uncertainty_Speed) return;

                _relative_Measurement_Uncertainty_Speed = value;
                NotifyPropertyChanged(nameof(Relative_Measurement_Uncertainty_Speed));
            }
        }
        private double Absolute_Measurement_Uncertainty_Speed
        {
            get { return _absolute_Measurement_Uncertainty_Speed; }
            set
            {
                if (value == _absolute_Measurement_Uncertainty_Speed) return;

                _absolute_Measurement_Uncertainty_Speed = value;
                NotifyPropertyChanged(nameof(Absolute_Measurement_Uncertainty_Speed));
            }
        }

        /// <summary>
        /// These explicit interface implementations expose the private results read-only, so only
        /// code holding the object as IMeasurement_Uncertainty_Mechanical can read them.
        /// </summary>
        double IMeasurement_Uncertainty_Mechanical.Relative_Measurement_Uncertainty_Torque => this.Relative_Measurement_Uncertainty_Torque;
        double IMeasurement_Uncertainty_Mechanical.Absolute_Measurement_Uncertainty_Torque => this.Absolute_Measurement_Uncertainty_Torque;
        double IMeasurement_Uncertainty_Mechanical.Relative_Measurement_Uncertainty_Speed => this.Relative_Measurement_Uncertainty_Speed;
        double IMeasurement_Uncertainty_Mechanical.Absolute_Measurement_Uncertainty_Speed => this.Absolute_Measurement_Uncertainty_Speed;

        #endregion Public Properties

        #region Internal methods

        /// <summary>
        /// Every failure returns false with both outputs NaN and a message prefixed by the failing
        /// stage; earlier torque and speed results are kept.
        /// </summary>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            // errorMessage is reused as the out argument of every stage, so after a successful run
            // it holds whatever the power stage left in it.
            errorMessage = String.Empty;

            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;

            // Stays null when there is no torque sensor, and is still placed into the torque
            // combination list below.
            IMeasurement_Uncertainty mu_TorqueSensor = null;
            // Without a torque sensor only the amplifier contributes to the torque uncertainty.
            if (!(this.TorqueSensor is null))
            {
                mu_TorqueSensor = new MU_TorqueSensor(this.TorqueSensor, this.Torque,
                    this.Torque_Nom, IrregStress,
                    this.Torque_RangeMin, this.Torque_RangeMax,
                    this.Temperature_Max_K, this.Temperature_Min_K);
                // The sensor model is evaluated at the actual torque; Torque_Nom and IrregStress
                // only go into its constructor.
                if (!mu_TorqueSensor.Calculate(this.Torque, out errorMessage))
                {
                    errorMessage = $"{Properties.Resources.IDS_MU_TORQUE_SENSOR} - {errorMessage}";
                    return false;
                }
            }

            IMeasurement_Uncertainty mu_SpeedSensor = null;
            // A speed sensor only counts if it reports SpeedOption, so a null sensor leaves this
            // entry null.
            if (this.SpeedSensor?.SpeedOption ?? false)
            {
                // Torque_Nom is passed because MU_SpeedSensor uses it to look up the sensor
                // diameter in the T12 case.
                mu_SpeedSensor = new MU_SpeedSensor(this.SpeedSensor, this.Speed, this.Torque_Nom);
                if (!mu_SpeedSensor.Calculate(this.Speed, out errorMessage))
                {
                    errorMessage = $"{Properties.Resources.IDS_MU_SPEED_SENSOR} - {errorMessage}";
                    return false;
                }
            }

            // Cycle frequency and sample rate take the place of the fixed 50 and 50000 used in the
            // time-based variant.
            IMeasurement_Uncertainty mu_TorqueAmplifier = new MU_TorqueAmplifier(this.RecorderType,
                this.Torque, this.Torque_Nom,
                this.Torque_Frequency, this.Torque_MeasuringTime, this.Torque_FrequencyPrescaling,
                this.Speed_CycleFrequency, this.SampleRate);
            if (!mu_TorqueAmplifier.Calculate(this.Torque, out errorMessage))
            {
                errorMessage = $"{Properties.Resources.IDS_MU_TORQUE_AMPLIFIER} - {errorMessage}";
                return false;
            }

            // The angle amplifier depends on cycle frequency and precision, not on a measuring
            // time.
            IMeasurement_Uncertainty mu_SpeedAmplifier = new MU_SpeedAngleAmplifier(this.RecorderType,
                this.Speed,
                this.Speed_CycleFrequency, this.Speed_Precision, this.Speed_Increments);
            // With the field defaults of 1024 increments, precision 1 and 1 Hz cycle frequency,
            // this stage yields a relative error of about 1.95E-05 at 3000 rpm.
            if (!mu_SpeedAmplifier.Calculate(this.Speed, out errorMessage))
            {
                errorMessage = $"{Properties.Resources.IDS_MU_SPEED_AMPLIFIER} - {errorMessage}";
                return false;
            }

            // Verstärker und Sensor für Moment

            IMeasurement_Uncertainty mu_Torque = new Combined_Measurement_Uncertainty_Product(new List<IMeasurement_Uncertainty>()
            {
                mu_TorqueAmplifier,
                mu_TorqueSensor,
            });

            // Amplifier and sensor are combined as a product and evaluated at the actual torque,
            // giving the torque uncertainty used in both the stored values and the power step.
            if (!mu_Torque.Calculate(this.Torque, out errorMessage))
            {
                errorMessage = $"{Properties.Resources.IDS_MU_COMBINED} - {Properties.Resources.IDS_MU_TORQUE_AMPLIFIER}/{Properties.Resources.IDS_MU_TORQUE_SENSOR} - {errorMessage}";
                return false;
            }

            // Stored before the power step so torque results stay available if it fails.
            Relative_Measurement_Uncertainty_Torque = mu_Torque.Relative_Measurement_Uncertainty;
            Absolute_Measurement_Uncertainty_Torque = mu_Torque.Absolute_Measurement_Uncertainty;

            // Verstärker und Sensor für Geschwindigkeit

            IMeasurement_Uncertainty mu_Speed = new Combined_Measurement_Uncertainty_Product(new List<IMeasurement_Uncertainty>()
            {
                mu_SpeedAmplifier,
                mu_SpeedSensor,
            });

            // Mirrors the torque combination; mu_SpeedSensor may be null here, either because the
            // sensor is missing or because it lacks SpeedOption.
            if (!mu_Speed.Calculate(this.Speed, out errorMessage))
            {
                errorMessage = $"{Properties.Resources.IDS_MU_COMBINED} - {Properties.Resources.IDS_MU_SPEED_AMPLIFIER}/{Properties.Resources.IDS_MU_SPEED_SENSOR} - {errorMessage}";
                return false;
            }

            // Like the torque pair, these keep their values if the power step then fails.
            Relative_Measurement_Uncertainty_Speed = mu_Speed.Relative_Measurement_Uncertainty;
            Absolute_Measurement_Uncertainty_Speed = mu_Speed.Absolute_Measurement_Uncertainty;

            // Moment * Speed

            List<IMeasurement_Uncertainty> lstMU_Power = new List<IMeasurement_Uncertainty>();
            // Power is torque times speed, so the already combined torque and speed models become
            // the two factors of a further product.
            lstMU_Power.Add(mu_Torque);
            lstMU_Power.Add(mu_Speed);

            IMeasurement_Uncertainty mU_Power = new Combined_Measurement_Uncertainty_Product(lstMU_Power);

            // Evaluated at the caller-supplied Power rather than at Torque * Speed, so any
            // absolute values of this model follow that input.
            if (!mU_Power.Calculate(this.Power, out errorMessage))
            {
                errorMessage = $"{Properties.Resources.IDS_MU_COMBINED} - {Properties.Resources.IDS_MU_TORQUE}/{Properties.Resources.IDS_MU_SPEED} - {errorMessage}";
                return false;
            }

            // Only the relative errors of the power reach the caller; this class stores no
            // absolute power uncertainty.
            relative_Statistical_Error = mU_Power.Relative_Statistical_Error;
            relative_Systematic_Error = mU_Power.Relative_Systematic_Error;

            return true;
        }

        #endregion Internal methods
    }
}
