/*
 * Holds the ratings shared by voltage and current sensors: the current ratio, the DC and AC range
 * maxima, linearity and offset stability in ppm, a temperature flag and a frequency-dependent
 * noise table. ReadFromFile runs after BaseSensor's generic read and fills these values from the
 * same file text. The two range maxima are one quantity in two forms. Setting either one
 * recomputes the other through MUHelper.SQRT2, and RangeSecondary_DC is derived from the DC range
 * and CurrentFactor on every read. GetNoiseLevel maps a low-pass frequency onto the noise table.
 */
using System.Collections.Generic;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// A base class for current and voltage sensors
    /// </summary>
    public class BaseVoltageCurrentSensor : BaseSensor
    {
        #region private members
        double _currentFactor;
        double _rangeMax_DC;
        /// <summary>
        /// Starts as NaN rather than 0 and keeps that value until either range setter runs.
        /// </summary>
        double _rangeMax_AC = double.NaN;
        double _offStabPPM;
        double _linPPM;
        bool _temperatureRelated;
        /// <summary>
        /// Noise frequency breakpoints; entry i pairs with _noise[i] in GetNoiseLevel.
        /// </summary>
        List<double> _noiseF = new List<double>();           // NOSONAR
        List<double> _noise = new List<double>();
        #endregion

        #region Construction
        /// <summary>
        /// Do not create a base sensor direct. This is a base class
        /// </summary>
        /// <param name="name"></param>
        public BaseVoltageCurrentSensor(string name) : base(name)// NOSONAR
        {
        }
        #endregion

        #region Properties


        /// <summary>
        /// The primary to secundary current ratio of the sensor
        /// </summary>
        public double CurrentFactor
        {
            get
            {
                return _currentFactor;
            }
            private set
            {
                if (value == _currentFactor)
                {
                    return;
                }
                _currentFactor = value;
                NotifyPropertyChanged("CurrentFactor");
            }
        }

        /// <summary>
        /// Maximum measurable Range of the sensor.
        /// </summary>
        public double RangeMax_AC
        {
            get
            {
                return _rangeMax_AC;
            }
            private set
            {
                if (value == _rangeMax_AC)
                {
                    return;
                }
                _rangeMax_AC = value;
                // Writes the DC field directly instead of going through RangeMax_DC, so the two
                // setters never call each other. RangeSecondary_DC depends on the DC value, hence
                // its notification too.
                _rangeMax_DC = value * MUHelper.SQRT2;
                NotifyPropertyChanged("RangeMax_AC");
                NotifyPropertyChanged("RangeMax_DC");
                NotifyPropertyChanged("RangeSecondary_DC");
            }
        }

        /// <summary>
        /// Maximum measurable Range of the sensor.
        /// </summary>
        public double RangeMax_DC
        {
            get
            {
                return _rangeMax_DC;
            }
            private set
            {
                if (value == _rangeMax_DC)
                {
                    return;
                }
                _rangeMax_DC = value;
                // Example: a DC maximum of 600 gives an AC maximum of 600 / MUHelper.SQRT2, and
                // the AC setter applies the inverse, so whichever range was set last defines both.
                _rangeMax_AC = value / MUHelper.SQRT2;
                NotifyPropertyChanged("RangeMax_DC");
                NotifyPropertyChanged("RangeMax_AC");
                NotifyPropertyChanged("RangeSecondary_DC");
            }
        }

        /// <summary>
        /// Secundary output range of the sensor
        /// </summary>
        public double RangeSecondary_DC
        {
            get
            {
                // A ratio of 0, which is also the value before any file is read, yields NaN
                // instead of the infinity a division by zero would give.
                if (CurrentFactor == 0.0)
                {
                    return double.NaN;
                }
                // Example: RangeMax_DC = 600 and CurrentFactor = 2000 give 600 / 2000 = 0.3.
                return RangeMax_DC / CurrentFactor;
            }
        }

        /// <summary>
        /// The linearity in ppm
        /// </summary>
        public double LinPPM
        {
            get
            {
                return _linPPM;
            }
            private set
            {
                if (value == _linPPM)
                {
                    return;
                }
                _linPPM = value;
                NotifyPropertyChanged("LinPPM");
                // Lin is computed from LinPPM and has no setter, so its change is raised
                // alongside; OffStab below follows the same pattern.
                NotifyPropertyChanged("Lin");
            }
        }

        /// <summary>
        /// The linearity
        /// </summary>
        public double Lin
        {
            get
            {
                return LinPPM * MUHelper.PPM_FACTOR;
            }
        }

        /// <summary>
        /// The offset stability in ppm of range
        /// </summary>
        public double OffStabPPM
        {
            get
            {
                return _offStabPPM;
            }
            private set
            {
                if (value == _offStabPPM)
                {
                    return;
                }
                _offStabPPM = value;
                NotifyPropertyChanged("OffStabPPM");
                NotifyPropertyChanged("OffStab");
            }
        }

        /// <summary>
        /// The offset stability
        /// </summary>
        public double OffStab
        {
            get
            {
                return OffStabPPM * MUHelper.PPM_FACTOR;
            }
        }

        /// <summary>
        /// Determines whether the sensor is temperature related. 
        /// </summary>
        public bool TemperatureRelated
        {
            get
            {
                return _temperatureRelated;
            }
            private set
            {
                if (value == _temperatureRelated)
                {
                    return;
                }
                _temperatureRelated = value;
                NotifyPropertyChanged("TemperatureRelated");
            }
        }

        /// <summary>
        /// The sensor noise
        /// </summary>
        public IReadOnlyList<double> Noise
        {
            get { return _noise; }
            private set
            {
                if (value == _noise)
                {
                    return;
                }
                // Copies the incoming list; the reference check only skips the very same instance.
                _noise = new List<double>(value);
                NotifyPropertyChanged("Noise");
            }
        }

        /// <summary>
        /// Frequency table for the noise
        /// </summary>
        public IReadOnlyList<double> NoiseF
        {
            get { return _noiseF; }
            private set
            {
                if (value == _noiseF)
                {
                    return;
                }
                _noiseF = new List<double>(value);
                NotifyPropertyChanged("NoiseF");
            }
        }
        #endregion

        #region operations
        /// <summary>
        /// Reads sensor data from a file
        /// </summary>
        /// <param name="inputType"></param>
        /// <param name="fileName"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            // If BaseSensor's read fails, because there is no text or no Name field, msg already
            // holds its reason and nothing here is read.
            bool baseRead = base.ReadFromFile(inputType, fileName, out msg);
            if (!baseRead)
            {
                return false;
            }

            // The text is fetched again because the base read does not return it. On success, msg
            // is left as this call set it.
            var data = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            // Noise frequencies and levels come from separate keys; GetNoiseLevel only walks
            // indices present in both lists.
            NoiseF = MUHelper.GetDoubleValues("NoiseF", data, 1.0);
            Noise = MUHelper.GetDoubleValues("Noise", data, 1.0);
            OffStabPPM = MUHelper.GetDoubleValue("OffStab", data, 1.0);
            LinPPM = MUHelper.GetDoubleValue("Lin", data, 1.0);
            CurrentFactor = MUHelper.GetDoubleValue("CurrentFactor", data, 1.0);
            // Order matters: RangeMax_DC is set first and also derives the AC value. An explicit
            // RangeMax_AC read next then overrides both, so a file that gives both ends up
            // governed by its AC value.
            RangeMax_DC = MUHelper.GetDoubleValue("RangeMax_DC", data, 1.0);
            // A NaN result is skipped, leaving the AC range as derived from the DC value.
            var d = MUHelper.GetDoubleValue("RangeMax_AC", data, 1.0);
            if (!double.IsNaN(d))
            {
                RangeMax_AC = d;
            }
            TemperatureRelated = MUHelper.GetBooleanValue("TemperatureRelated", data);
            return true;
        }

        /// <summary>
        /// Gets the noise level for the requested measurement frequency. 
        /// </summary>
        /// <param name="fc">The requested frequency (low pass filter) </param>
        internal double GetNoiseLevel(double fc)
        {
            // An fc of 0 is handled before the table walk and returns the first noise entry, or 0
            // when the table is empty.
            if (fc == 0)
            {
                return _noise.Count > 0 ? _noise[0] : 0;
            }
            // The loop stops at the shorter of the two lists, so mismatched lengths never index
            // past either one. Example with NoiseF = [10, 100, 1000]: fc = 50 first matches 50 <=
            // 100 at index 1 and returns Noise[1].
            for (var i = 0; i < _noiseF.Count && i < _noise.Count; i++)
            {
                if (fc <= _noiseF[i])
                {
                    return _noise[i];
                }
            }
            // Frequencies above every breakpoint, e.g. fc = 5000 in the example above, get the
            // last noise entry; an empty noise list yields 0.
            return _noise.Count > 0 ? _noise[_noise.Count - 1] : 0;
        }

        #endregion
    }
}
