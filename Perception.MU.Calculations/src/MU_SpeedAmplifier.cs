/*
 * Estimates the relative quantization error of a speed that is derived by counting encoder
 * increments over a measuring time. The constructor stores the recorder type, the speed in rpm,
 * the measuring time in seconds and the increments per revolution. Calculate checks the recorder
 * type and the increment count, converts the speed into increments per second and counts the whole
 * increments that fit into the measuring time. It then derives the statistical error from that
 * rate and count.
 */
using Perception.Core.Conversion;
using System;
using Perception.MU.Interfaces;


namespace Perception.MU.Calculations
{
    /// <summary>
    /// Quantization uncertainty of a speed counter that counts increments during a fixed measuring
    /// time.
    /// </summary>
    internal class MU_SpeedAmplifier : Base_Measurement_Uncertainty
    {
        #region Constructor

        public MU_SpeedAmplifier(RecorderType recorderType,
            double speed, double measuringTime,
            double mechanicalSpeedIncrements)
        {
            this.RecorderType = recorderType;
            this.Speed = speed;
            this.MeasuringTime = measuringTime;
            this.MechanicalSpeedIncrements = mechanicalSpeedIncrements;
        }
        #endregion Constructor

        #region Private Fields

        private RecorderType _recorderType;
        private double _speed;
        private double _measuringTime;
        /// <summary>
        /// The 1024 default is always replaced by the constructor argument; a NaN passed there is
        /// rejected by Calculate.
        /// </summary>
        private double _mechanicalSpeedIncrements = 1024;    // = 2^10

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Setters are private, so each value is fixed at construction, and a setter notifies only
        /// when the value actually changes.
        /// </summary>
        public double MeasuringTime
        {
            get { return _measuringTime; }
            private set
            {
                if (value == _measuringTime) return;

                _measuringTime = value;
                NotifyPropertyChanged(nameof(MeasuringTime));
            }
        }

        public RecorderType RecorderType
        {
            get { return _recorderType; }
            private set
            {
                if (value == _recorderType) return;

                _recorderType = value;
                NotifyPropertyChanged(nameof(RecorderType));
            }
        }

        public double MechanicalSpeedIncrements
        {
            get { return _mechanicalSpeedIncrements; }
            private set
            {
                if (value == _mechanicalSpeedIncrements) return;

                _mechanicalSpeedIncrements = value;
                NotifyPropertyChanged(nameof(MechanicalSpeedIncrements));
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

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Systematic error is always 0 here; only the statistical part comes from counting.
        /// </summary>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = String.Empty;

            relative_Statistical_Error = Double.NaN;
            relative_Systematic_Error = Double.NaN;

            #region Method Iso2722

            // Unsupported recorder types fail with a message naming the type.
            if (EnumExtentions.IsMUPossible(this.RecorderType))
            {
                // Only NaN is rejected here. Zero increments give an increment rate of 0 rather
                // than an error at this check.
                if (Double.IsNaN(this.MechanicalSpeedIncrements))
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_SPEED_INCREMENTS;
                    return false;
                }

                // A fixed relative quantization tolerance, applied the same way to every recorder
                // type that passes the check above.
                double tolRelativeQuantization = 5E-08;

                // At 1024 increments and 3000 rpm this gives 1024 * 3000 / 60 = 51200 increments
                // per second.
                double incrPerSecCalculated = this.MechanicalSpeedIncrements * Speed / 60;

                // Distribution factor that multiplies into the tolerance below.
                double ToleranceSpeed = Distribution.Rectangular;

                //Number of increments per measuring interval
                double IncrMax = Math.Floor((incrPerSecCalculated - 1) * MeasuringTime);
                // A zero count would divide by zero below, so too short a measuring time is
                // rejected. A negative count is not caught here.
                if (IncrMax == 0)
                {
                    // The message shows the measuring time trimmed to four digits, with the unit
                    // s.
                    errorMessage = $"{String.Format(Properties.Resources.IDS_MU_ERROR_SPEED_MEASURINGTIME, FloatingPoint.ConvertDoubleToStringTrimmed(this.MeasuringTime, 4, "s"))}";
                    return false;
                }

                // With 51200 increments per second and a 0.1 s measuring time, IncrMax =
                // floor(51199 * 0.1) = 5119. Tolerance is then 51200 * 5E-08 * ToleranceSpeed /
                // 5119, about 5.0E-07 * ToleranceSpeed, and longer measuring times shrink it.
                double Tolerance = incrPerSecCalculated * tolRelativeQuantization * ToleranceSpeed / IncrMax;
                double ToleranceAbs = Tolerance * incrPerSecCalculated;

                // These two absolute values are computed but not passed on.
                double statError_RelAbs_DigCounter = 60 * incrPerSecCalculated / this.MechanicalSpeedIncrements;
                double statError_Abs_DigCounter = 60 * ToleranceAbs / this.MechanicalSpeedIncrements;

                // Einstellen
                double statError_Rel = Tolerance;
                // The relative statistical error is the tolerance itself, with no further scaling.
                relative_Statistical_Error = statError_Rel;

                relative_Systematic_Error = 0;
            }

            #endregion Method Iso2722
            else
            {
                // String.Format inserts the enum value, so the message shows the recorder type's
                // name.
                errorMessage = String.Format(Properties.Resources.IDS_MU_ERROR_UNSUPPORTED_RECORDER, this.RecorderType);
                return false;
            }

            return true;
        }


        #endregion Internal Methods
    }
}
