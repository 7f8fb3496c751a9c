namespace Perception.MU.Calculations
{
    /// <summary>
    /// Originally the amplitude error equals: 1/(2*RIN*PP*||ZB||)
    /// With resistors and standard shunts an additional amplitude error of -0.5% is allowed becaused PP (Parallel Parasitic) because RIN and |ZB| ( Impedance at target frequency) cannot be measured at the specified frequency 
    ///  -0.5% is calulated with PP = 4000pF/50mm, RIN = 420k and |ZB| = 400kohm (impedance at target frequency)
    /// </summary>
    public class BurdenResistor : BaseSensor
    {
        #region Members
        double _resistance;

        #region "Accuracy"

        double _amplitudeError;
        #endregion

        #region power
        double _continuousPower;

        double _linearityError;             // NOSONAR
        double _loadLifeStability;          // NOSONAR
        double _pulsePower;                 // NOSONAR

        double _specifiedTemperature;
        double _temperatureCoefficient;    // NOSONAR
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Construct a burden resistor with a name 
        /// </summary>
        /// <param name="name"></param>
        public BurdenResistor(string name) : base(name)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the subfolder where this instance searches for documentation
        /// </summary>
        internal override string SubFolder
        {
            // Datasheets for burden resistors are looked up under
            // MUSetup\BurdenResistors\Documentation.
            get { return "BurdenResistors"; }
        }

        /// <summary>
        /// The resistance of the burden in ohm
        /// </summary>
        public double Resistance
        {
            get { return _resistance; }
            private set
            {
                if (value == _resistance)
                {
                    return;
                }
                _resistance = value;
                NotifyPropertyChanged("Resistance");
            }
        }

        /// <summary>
        /// amplitue error of the burden resistor (% of reading)
        /// </summary>
        public double AmplitudeError
        {
            get { return _amplitudeError; }
            private set
            {
                if (value == _amplitudeError)
                {
                    return;
                }
                _amplitudeError = value;
                NotifyPropertyChanged("AmplitudeError");
            }
        }

        /// <summary>
        /// The continuous power allowed for the burden
        /// </summary>
        public double ContinuousPower
        {
            get { return _continuousPower; }
            private set
            {
                if (value == _continuousPower)
                {
                    return;
                }
                _continuousPower = value;
                NotifyPropertyChanged("ContinuousPower");
            }
        }

        /// <summary>
        /// The linearity error of the burden
        /// </summary>
        public double LinearityError
        {
            get { return _linearityError; }
            private set
            {
                if (value == _linearityError)
                {
                    return;
                }
                _linearityError = value;
                NotifyPropertyChanged("LinearityError");
            }
        }

        /// <summary>
        /// The loadlife stability of the burden
        /// </summary>
        public double LoadLifeStability
        {
            get { return _loadLifeStability; }
            private set
            {
                if (value == _loadLifeStability)
                {
                    return;
                }
                _loadLifeStability = value;
                NotifyPropertyChanged("LoadLifeStability");
            }
        }

        /// <summary>
        /// The pulse power allowed
        /// </summary>
        public double PulsePower
        {
            get { return _pulsePower; }
            private set
            {
                if (value == _pulsePower)
                {
                    return;
                }
                _pulsePower = value;
                NotifyPropertyChanged("PulsePower");
            }
        }

        /// <summary>
        /// The specified temperature of the burden resistor e.g. 23 degC
        /// </summary>
        public double SpecifiedTemperature
        {
            get { return _specifiedTemperature; }
            private set
            {
                if (value == _specifiedTemperature)
                {
                    return;
                }
                _specifiedTemperature = value;
                NotifyPropertyChanged("SpecifiedTemperature");
            }
        }

        /// <summary>
        /// Temperature coefficient of the resistance
        /// </summary>
        public double TemperatureCoefficient
        {
            get { return _temperatureCoefficient; }
            private set
            {
                if (value == _temperatureCoefficient)
                {
                    return;
                }
                _temperatureCoefficient = value;
                NotifyPropertyChanged("TemperatureCoefficient");
            }
        }
        #endregion

        #region operations

        /// <summary>
        /// Reads the specific data for this burden from a file
        /// </summary>
        /// <param name="inputType"></param>
        /// <param name="fileName"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            bool baseRead = base.ReadFromFile(inputType, fileName, out msg);
            if (!baseRead)
            {
                return false;
            }

            // The file is read again after the base read, so a change in the file between the two
            // reads would mix values.
            var data = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            // No key is optional-checked here: whatever GetDoubleValue returns for a missing key,
            // NaN included, is stored as is.
            Resistance = MUHelper.GetDoubleValue("Resistance", data, 1.0);
            // AmplitudeError is kept in percent of reading, as in the file.
            AmplitudeError = MUHelper.GetDoubleValue("AmplitudeError", data, 1.0);
            ContinuousPower = MUHelper.GetDoubleValue("ContinuousPower", data, 1.0);
            PulsePower = MUHelper.GetDoubleValue("PulsePower", data, 1.0);
            LinearityError = MUHelper.GetDoubleValue("LinearityError", data, 1.0);
            LoadLifeStability = MUHelper.GetDoubleValue("LoadLifeStability", data, 1.0);
            SpecifiedTemperature = MUHelper.GetDoubleValue("SpecifiedTemperature", data, 1.0);
            TemperatureCoefficient = MUHelper.GetDoubleValue("TemperatureCoefficient", data, 1.0);

            // Success clears any message left by the reads.
            msg = string.Empty;
            return true;
        }
        #endregion

    }
}
