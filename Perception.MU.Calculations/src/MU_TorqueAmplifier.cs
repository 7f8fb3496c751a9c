using System;
using Perception.MU.Interfaces;
using Perception.Core.Conversion;


namespace Perception.MU.Calculations
{
    /// <summary>
    /// Class for torque amplifier
    /// </summary>
    class MU_TorqueAmplifier : Base_Measurement_Uncertainty
    {

        /// <summary>
        /// Stores the recorder type
        /// </summary>
        RecorderType _recorderType;

        /// <summary>
        /// Stores torque (Nm).
        /// </summary>
        double _torque;

        /// <summary>
        /// Stores torque of nominal value (Nm).
        /// </summary>
        double _torque_Nom;

        /// <summary>
        /// Stores the measuring time (s).
        /// </summary>
        double _measuringTime;

        /// <summary>
        /// Stores the cycle frequency (Hz).
        /// </summary>
        double _cycleFrequency;

        /// <summary>
        /// Stores the sample rate (S/s).
        /// </summary>
        double _sampleRate;

        /// <summary>
        /// Stores the torque sensor frequency (Hz).
        /// </summary>
        double _freqTorque = 60000;

        /// <summary>
        /// Stores the frequency/speed prescaling.
        /// </summary>
        int _freqPrescaling = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="MU_TorqueAmplifier"/> class.
        /// </summary>
        /// <param name="recorderType">Defines the recorder type.</param>
        /// <param name="torque">Specifies torque (Nm).</param>
        /// <param name="torque_Nom">Specifies nominal torque (Nm).</param>
        /// <param name="freqTorque">Specifies the torque sensor frequency (Hz)</param>
        /// <param name="measuringTime">Specifies the used measuring time (s)</param>
        /// <param name="frequencyPrescaling">Frequency prescaling.</param>
        /// <param name="cycleFrequency">Specifies cycle frequency (Hz).</param>
        /// <param name="sampleRate">Specifies sample rate (S/s).</param>
        public MU_TorqueAmplifier(RecorderType recorderType, double torque, double torque_Nom, double freqTorque, double measuringTime, int frequencyPrescaling, double cycleFrequency = 50, double sampleRate = 50000)
        {
            RecorderType = recorderType;
            Torque = torque;
            Torque_Nom = torque_Nom;
            FreqTorque = freqTorque;
            MeasuringTime = measuringTime;
            FrequencyPrescaling = frequencyPrescaling;
            CycleFrequency = cycleFrequency;
            SampleRate = sampleRate;
        }

        /// <summary>
        /// Gets/sets the measuring time (s).
        /// </summary>
        public double MeasuringTime
        {
            get { return _measuringTime; }
            private set
            {
                if (value == _measuringTime)
                    return;

                _measuringTime = value;
                NotifyPropertyChanged(nameof(MeasuringTime));
            }
        }

        /// <summary>
        /// Gets/sets the recorder type.
        /// </summary>
        public RecorderType RecorderType
        {
            get { return _recorderType; }
            private set
            {
                if (value == _recorderType)
                    return;

                _recorderType = value;
                NotifyPropertyChanged(nameof(RecorderType));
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
        /// Gets/sets the nominal torque (Nm).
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
        /// Gets/sets the torque sensor frequency (Hz).
        /// </summary>
        public double FreqTorque
        {
            get { return _freqTorque; }
            private set
            {
                if (value == _freqTorque)
                    return;

                _freqTorque = value;
                NotifyPropertyChanged(nameof(FreqTorque));
            }
        }

        /// <summary>
        /// Gets/sets the frequency prescaling.
        /// </summary>
        public int FrequencyPrescaling
        {
            get { return _freqPrescaling; }
            private set
            {
                if (value == _freqPrescaling)
                    return;

                _freqPrescaling = value;
                NotifyPropertyChanged(nameof(FrequencyPrescaling));
            }
        }

        /// <summary>
        /// Gets/sets the cycle frequency (only used by amplifier).
        /// </summary>
        public double CycleFrequency
        {
            get { return _cycleFrequency; }
            private set
            {
                if (value == _cycleFrequency)
                    return;

                _cycleFrequency = value;
                NotifyPropertyChanged(nameof(CycleFrequency));
            }
        }

        /// <summary>
        /// Gets/sets the sample rate (S/s).
        /// </summary>
        public double SampleRate
        {
            get { return _sampleRate; }
            private set
            {
                if (value == _sampleRate)
                    return;

                _sampleRate = value;
                NotifyPropertyChanged(nameof(SampleRate));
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
            relative_Statistical_Error = double.NaN;
            relative_Systematic_Error = double.NaN;


            // The slope maps torque to sensor frequency: the span 1.5·f to 0.5·f, that is one f,
            // is spread over twice the nominal torque. Example: f = 60000 Hz and Torque_Nom = 500
            // Nm give 60 Hz per Nm.
            double deltaT = (1.5 * FreqTorque - 0.5 * FreqTorque) / (2 * Torque_Nom);

            // Only recorder types accepted by IsMUPossible are handled; every other type returns
            // false with a message naming the type.
            if (RecorderType.IsMUPossible())
            {
                // A NaN frequency would spread NaN through every later value, so it is rejected
                // before any use.
                if (double.IsNaN(FreqTorque))
                {
                    errorMessage = Properties.Resources.IDS_MU_ERROR_TORQUE_FREQUENCY;
                    return false;
                }

                // Amplifier recorder
                double nominalSamplePeriodTorque = 0.00000005;

                // The divisor is 30000 nominal sample periods of 50 ns, i.e. 1.5 ms. A measuring
                // time of 1 s gives ceil(666.67) = 667.
                double samplesPerFrequencyPeriod = Math.Ceiling(MeasuringTime / (30000 * nominalSamplePeriodTorque));
                // This is the sensor frequency at the actual torque, found on the line through
                // FreqTorque at zero torque with slope deltaT.
                double frequency = deltaT * Torque + FreqTorque;

                // This counts the whole prescaled periods within the measuring time. Example:
                // 90000 Hz over 0.001 s with prescaling 1 gives 90.
                double frequenzy = Math.Floor(frequency * MeasuringTime / FrequencyPrescaling ) * FrequencyPrescaling;

                // Partial samples are dropped, so 0.01 s at 50000 S/s gives 500.
                double thor_Samples = Math.Floor(MeasuringTime * SampleRate);                              // Actual number of samples
                
                // A zero count would divide by zero below. It happens when the measuring time is
                // too short for even one prescaled period.
                if (frequenzy == 0)
                {
                    errorMessage = string.Format(Properties.Resources.IDS_MU_ERROR_TORQUE_MEASURINGTIME, Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(MeasuringTime, 4, "s"));
                    return false;
                }

                // Number of different results;
                double numberOfResults = 1;
                // One over (cycle frequency times measuring time) is the number of windows per
                // cycle. Example: 50 Hz and 0.001 s give 20. The result is never below 1, and it
                // stays 1 when either input is not positive.
                if ((CycleFrequency > 0) && (MeasuringTime > 0))
                {
                    numberOfResults = Math.Floor(1 / (CycleFrequency * MeasuringTime));
                    if (numberOfResults < 1)
                        numberOfResults = 1;
                }

                // Because totalMeasuringValues is n·s², sd_Thor comes out to 1/sqrt(n). Example:
                // 20 windows give about 0.2236.
                double total_Samples = thor_Samples * numberOfResults;                                      // Total number of samples in the whole measuring time on average
                double totalMeasuringValues = numberOfResults * thor_Samples * thor_Samples;            // Total number of measured values on average

                // Standard deviation for amplifier
                double sd_Thor = Math.Sqrt(totalMeasuringValues) / total_Samples;

                // Frequency relative accuracy parameter
                double fActD = (frequency * samplesPerFrequencyPeriod) * nominalSamplePeriodTorque * Distribution.Rectangular / frequenzy * sd_Thor;

                // Precision
                double thor_p = fActD * frequency;

                // Error in absolute value
                double thor_Standard_Uncertainty = thor_p / deltaT;
                double relative_Standard_Uncertainty = thor_Standard_Uncertainty / Torque;

                relative_Statistical_Error = relative_Standard_Uncertainty;
                // The amplifier contributes no systematic part, only a statistical one.
                relative_Systematic_Error = 0;
            }
            else
            {
                // Invalid recorder type
                errorMessage = string.Format(Properties.Resources.IDS_MU_ERROR_UNSUPPORTED_RECORDER,  RecorderType);
                return false;
            }

            return true;
        }
    }
}
