namespace Perception.MU.Calculations
{
    /// <summary>
    /// Class representing a LEM
    /// </summary>
    public class LEM : BaseVoltageCurrentSensor
    {

        #region private members
        double _elecOff;
        #endregion

        #region Construction
        /// <summary>
        /// Construct a V.I. sensor
        /// </summary>
        /// <param name="name"></param>
        public LEM(string name) : base(name)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the subfolder where this instance searches for documentation
        /// </summary>
        internal override string SubFolder
        {
            // Datasheets are looked up under MUSetup\LEMS\Documentation.
            get { return "LEMS"; }
        }

        /// <summary>
        /// The electrical offset of the LEM in ppm of range.
        /// </summary>
        public double ElecOff
        {
            get
            {
                return _elecOff;
            }
            private set
            {
                if (value == _elecOff)
                {
                    return;
                }
                _elecOff = value;
                NotifyPropertyChanged("ElecOff");
            }
        }
        #endregion

        #region operations
        /// <summary>
        /// Reads the properties from the file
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

            // The file is read again for the LEM-specific field, after the base classes have
            // parsed it.
            var data = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            // ElecOff is stored in ppm of range, unscaled; a missing key stores whatever
            // GetDoubleValue returns.
            ElecOff = MUHelper.GetDoubleValue("ElecOff", data, 1.0);
            msg = string.Empty;
            return true;
        }
        #endregion
    }


}
