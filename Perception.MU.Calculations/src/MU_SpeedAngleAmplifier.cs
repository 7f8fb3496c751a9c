/*
 * Estimates the relative quantization error of a speed measured per angle cycle. The constructor
 * stores the recorder type, the speed in rpm, the cycle frequency, the precision and the
 * increments per revolution. Calculate checks the recorder type and rejects NaN increments or
 * precision. It then turns the cycle frequency into an acquisition time and derives the smallest
 * resolvable speed in revolutions per second. Finally it divides that by the actual speed in
 * revolutions per second.
 */
using Perception.Core.Conversion;
using System;
using Perception.MU.Interfaces;


namespace Perception.MU.Calculations
{
    /// <summary>
    /// Speed quantization for angle-cycle acquisition, based on precision, increments per
    /// revolution and cycle frequency.
    /// </summary>
    internal class MU_SpeedAngleAmplifier : Base_Measurement_Uncertainty
    {
        #region Constructor

        public MU_SpeedAngleAmplifier(RecorderType recorderType,
            double speed, double cycleFrequency, double precision, double mechanicalSpeedIncrements)
        {
            this.RecorderType = recorderType;
            this.Speed = speed;
            this.CycleFrequency = cycleFrequency;
            this.Precision = precision;
            this.MechanicalSpeedIncrements = mechanicalSpeedIncrements;
        }
        #endregion Constructor

        #region Private Fields

        RecorderType _recorderType;
        /// <summary>
        /// These defaults of 1 and 1024 are always replaced, since the only constructor assigns
        /// every field.
        /// </summary>
        double _speed = 1;
        double _precision = 1;
        double _cycleFrequency = 1;
        double _mechanicalSpeedIncrements = 1024;    // = 2^10

        #endregion Private Fields

        #region Public Properties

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
        public double CycleFrequency
        {
            get { return _cycleFrequency; }
            private set
            {
                if (value == _cycleFrequency) return;

                _cycleFrequency = value;
                NotifyPropertyChanged(nameof(CycleFrequency));
            }
        }

        public double Precision
        {
            get { return _precision; }
            private set

            {
                if (value == _precision) return;

                _precision = value;
                NotifyPropertyChanged(nameof(Precision));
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

        #endregion Public Properties

        #region Internal Methods

        /// <summary>
        /// Systematic error is always 0; only quantization is reported.
        /// </summary>
        internal override bool Calculate(out double relative_Statistical_Error, out double relative_Systematic_Error, out string errorMessage)
        {
            errorMessage = String.Empty;

            relative_Statistical_Error = Double.NaN;
            relative_Systematic_Error = Double.NaN;

            #region Method ContourLineAccuracy

            // Recorder types for which IsMUPossible is false go to the else branch and fail with
            // an unsupported-recorder message.
            if (EnumExtentions.IsMUPossible(this.RecorderType))
            {
                if (Double.IsNaN(this.MechanicalSpeedIncrements))
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_SPEED_INCREMENTS;
                    return false;
                }

                // NaN is checked, but a zero precision or cycle frequency still reaches the
                // divisions below.
                if (Double.IsNaN(this.Precision))
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_SPEED_PRECISION;
                    return false;
                }

                //akquisitionszeit
                double aat = 1 / CycleFrequency;

                // Speed is in rpm, so it is divided by 60 below to match n_quant, which is in
                // revolutions per second.
                double n = Speed;

                // Genauigkeit eines Messsystems
                double n_quant = 1 / (Precision * MechanicalSpeedIncrements * aat);

                //relativ
                double statError_Rel_DigCounter = n_quant / (n / 60);


                // Einstellen
                double statError_Rel = statError_Rel_DigCounter;
                // With precision 1, 1024 increments and 1 Hz, aat = 1 s and n_quant = 1/1024,
                // about 0.000977 rev/s. At 3000 rpm (50 rev/s) the error is therefore about
                // 1.95E-05. Overall the error equals 60 * CycleFrequency / (Precision * Increments
                // * Speed): it grows with cycle frequency, falls with speed, and is infinite at
                // zero speed.
                relative_Statistical_Error = statError_Rel;

                relative_Systematic_Error = 0;
            }

            #endregion Method ContourLineAccuracy
            else
            {
                // Handles unsupported recorders the same way as the time-based speed amplifier,
                // naming the recorder type in the message.
                errorMessage = String.Format(Properties.Resources.IDS_MU_ERROR_UNSUPPORTED_RECORDER, this.RecorderType);
                return false;
            }

            return true;
        }


        #endregion Internal Methods
    }
}
