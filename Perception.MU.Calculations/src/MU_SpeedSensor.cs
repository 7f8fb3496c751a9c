/*
 * Estimates the relative uncertainty from a speed sensor's pulse geometry. The constructor stores
 * the sensor, speed and nominal torque in notifying properties. Calculate checks the sensor, picks
 * a formula by sensor type and returns a statistical error, while the systematic error is left at
 * zero on every path.
 */
using System;

namespace Perception.MU.Calculations
{
    internal class MU_SpeedSensor : Base_Measurement_Uncertainty
    {
        #region Constructor

        public MU_SpeedSensor(TorqueSensor speedSensor,
            double speed, double torque_Nom)
        {
            this.SpeedSensor = speedSensor;
            this.Speed = speed;
            this.Torque_Nom = torque_Nom;
        }

        #endregion Constructor

        #region Private Fields

        private TorqueSensor _speedSensor;
        private double _speed;
        private double _torque_Nom;

        #endregion Private FIelds

        #region Public Properties

        public TorqueSensor SpeedSensor
        {
            get { return _speedSensor; }
            private set
            {
                // The check is by reference, so assigning the same instance again raises no
                // notification, even if its contents have changed.
                if (ReferenceEquals(value, _speedSensor)) return;

                _speedSensor = value;
                NotifyPropertyChanged(nameof(SpeedSensor));
            }
        }

        public double Speed
        {
            get { return _speed; }
            private set
            {
                if (value == _speed) return;

                _speed = value;
                NotifyPropertyChanged(nameof(Speed));
            }
        }

        public double Torque_Nom
        {
            get { return _torque_Nom; }
            private set
            {
                if (value == _torque_Nom) return;

                _torque_Nom = value;
                NotifyPropertyChanged(nameof(Torque_Nom));
            }
        }

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Fails with a resource message when there is no sensor, when the sensor has no speed
        /// option, or when its type is neither TIncremental nor T12. On failure the statistical
        /// error stays NaN.
        /// </summary>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = String.Empty;

            relative_Statistical_Error = Double.NaN;
            // Nothing below reassigns this, so the sensor contributes only a statistical part.
            relative_Systematic_Error = 0;

            if (this.SpeedSensor is null)
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_NO_SENSOR;
                return false;
            }

            if (!this.SpeedSensor.SpeedOption)
            {
                errorMessage = Properties.Resources.IDS_MU_ERROR_SPEED_SENSOR_NO_SPEED_MEASURING;
                return false;
            }

            if (this.SpeedSensor.TorqueSensorType == TorqueSensorType.TIncremental)
            {
                //Incremental Speed
                double pulseToleranceDeg = Distribution.Rectangular * this.SpeedSensor.PulseTolerance;
                // Dividing by 360 turns a tolerance in degrees into a fraction of one revolution.
                // For example, a scaled tolerance of 0.36 degrees gives 0.001.
                double statError_RelPulseTolerance = pulseToleranceDeg / 360;

                relative_Statistical_Error = statError_RelPulseTolerance;
            }
            // Hollow shaft sensor 12
            else if (this.SpeedSensor.TorqueSensorType == TorqueSensorType.T12)
            {
                //Incremental Speed
                double toleranceCalcSpeedPulse_inc = this.SpeedSensor.PositionToleranceIncrements
                    + this.SpeedSensor.ToleranceSlotWidth;

                // Looked up by nominal torque, so a Torque_Nom the sensor does not know feeds
                // straight into the divisor below.
                double r_Speed = this.SpeedSensor.GetDiameter(this.Torque_Nom);
                double distributionSpeedPulse = Distribution.Rectangular * toleranceCalcSpeedPulse_inc;
                // The scaled tolerance in increments is divided by that dimension. For example, 2
                // increments over a value of 1000 gives 0.002.
                double statError_RelSpeedPulseTolerance = distributionSpeedPulse / r_Speed;

                relative_Statistical_Error = statError_RelSpeedPulseTolerance;
            }
            else
            {
                // The unsupported type is put into the message so the caller can see which sensor
                // type was rejected.
                errorMessage = String.Format(Properties.Resources.IDS_MU_ERROR_UNSUPPORTED_SENSOR, this.SpeedSensor.TorqueSensorType);
                return false;
            }

            return true;
        }
        #endregion Internal Methods
    }
}
