using Perception.MU.Interfaces;


namespace Perception.MU.Calculations
{
    /// <summary>
    /// Power phase information.
    /// </summary>
    public struct Phase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Phase"/> structure.
        /// </summary>
        /// <param name="recorderType">Recorder type used.</param>
        /// <param name="current">RMS current.</param>
        /// <param name="current_Range">Current measuring range used.</param>
        /// <param name="current_Range_Recorder">Current measuring range used, recorder.</param>
        /// <param name="current_Amplifier_Shunt">Current shunt range used, amplifier.</param>
        /// <param name="currentSensor">Current sensor used.</param>
        /// <param name="timeSinceCalibrationInMonths">Elapsed time since last calibration (months).</param>
        /// <param name="burdenResistor">Burden resistor used for current measurements.</param>
        /// <param name="f">Fundamental frequency (Hz).</param>
        /// <param name="fc">Sampling frequency (Hz).</param>
        /// <param name="fi">Fundamental frequency (Hz), recorder.</param>
        /// <param name="voltage">Measured RMS voltage.</param>
        /// <param name="voltage_Range">Voltage measuring range used.</param>
        /// <param name="temperature_Max_K">Maximum temperature (K).</param>
        /// <param name="temperature_Min_K">Minimum temperature (K).</param>
        /// <param name="power">Measured active power (W).</param>
        /// <param name="powerRange">Measuring range of active power (W).</param>
        public Phase(RecorderType recorderType, double current, double current_Range, double current_Range_Recorder, double current_Amplifier_Shunt, BaseVoltageCurrentSensor currentSensor, double timeSinceCalibrationInMonths, BurdenResistor burdenResistor, double f, double fc, double fi, double voltage, double voltage_Range, double temperature_Max_K, double temperature_Min_K, double power, double powerRange)
        {
            // Every parameter is stored as given, with no checks. Range and temperature
            // consistency are left to the caller.
            this.RecorderType = recorderType;
            this.Current = current;
            this.Current_Range = current_Range;
            this.Current_Range_Recorder = current_Range_Recorder;
            this.Current_Amplifier_Shunt = current_Amplifier_Shunt;
            // Phase is a struct, but these two members are references. Copies of a Phase share the
            // same sensor and resistor objects.
            this.CurrentSensor = currentSensor;
            this.TimeSinceCalibrationInMonths = timeSinceCalibrationInMonths;
            this.BurdenResistor = burdenResistor;
            this.F = f;
            this.Fc = fc;
            this.Fi = fi;
            this.Voltage = voltage;
            this.Voltage_Range = voltage_Range;
            // These are already in kelvin, which matches what the MU classes expect.
            this.Temperature_Max_K = temperature_Max_K;
            this.Temperature_Min_K = temperature_Min_K;
            this.Power = power;
            this.PowerRange = powerRange;
        }

        /// <summary>
        /// Gets recorder type used.
        /// </summary>
        public RecorderType RecorderType { get; private set; }

        /// <summary>
        /// Gets RMS current.
        /// </summary>
        public double Current { get; private set; }

        /// <summary>
        /// Gets current measuring range used.
        /// </summary>
        public double Current_Range { get; private set; }
        
        /// <summary>
        /// Gets current measuring range used, recorder.
        /// </summary>
        public double Current_Range_Recorder { get; private set; }

        /// <summary>
        /// Gets current shunt range used, amplifier.
        /// </summary>
        public double Current_Amplifier_Shunt { get; private set; }
        
        /// <summary>
        /// Gets current sensor used.
        /// </summary>
        public BaseVoltageCurrentSensor CurrentSensor { get; private set; }

        /// <summary>
        /// Gets elapsed time since last calibration (months).
        /// </summary>
        public double TimeSinceCalibrationInMonths { get; private set; }

        /// <summary>
        /// Gets burden resistor used for current measurements.
        /// </summary>
        public BurdenResistor BurdenResistor { get; private set; }

        /// <summary>
        /// Gets fundamental frequency (Hz).
        /// </summary>
        public double F { get; private set; }
       
        /// <summary>
        /// Gets fundamental frequency (Hz), recorder.
        /// </summary>
        public double Fi { get; private set; }
        
        /// <summary>
        /// Gets sampling frequency (Hz).
        /// </summary>
        public double Fc { get; private set; }

        /// <summary>
        /// Gets measured RMS voltage.
        /// </summary>
        public double Voltage { get; private set; }

        /// <summary>
        /// Gets voltage measuring range used.
        /// </summary>
        public double Voltage_Range { get; private set; }

        /// <summary>
        /// Gets minumum temperature (K).
        /// </summary>
        public double Temperature_Min_K { get; private set; }

        /// <summary>
        /// Gets maximum temperature (K).
        /// </summary>
        public double Temperature_Max_K { get; private set; }
        
        /// <summary>
        /// Gets measured active power (W).
        /// </summary>
        public double Power { get; private set; }

        /// <summary>
        /// Gets measuring range of active power (W).
        /// </summary>
        public double PowerRange { get; private set; }
    }
}
