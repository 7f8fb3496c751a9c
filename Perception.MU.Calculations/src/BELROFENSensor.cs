/*
 * Extends the voltage/current sensor with frequency-dependent amplitude and phase error tables and
 * two offsets, all loaded from a sensor file. ReadFromFile first lets the base classes read the
 * shared fields. It then reads the ACF, AC and AP lists and the two ppm offsets; a missing or
 * empty table makes the whole read fail. GetAmplitudeError and GetPhaseError both walk the ACF
 * frequency list and return the AC or AP entry at the same index, so they rely on the three lists
 * being index-aligned.
 */
using System.Collections.Generic;

namespace Perception.MU.Calculations
{
    /// <summary>
    /// Class representing a BELROFEN sensor
    /// </summary>
    public class BELROFENSensor : BaseVoltageCurrentSensor
    {
        #region private members
        /// <summary>
        /// Frequency breakpoints; entry i pairs with _ac[i] and _ap[i]. The lookups stop at the
        /// first breakpoint not below the requested frequency, so the list is meant to be in
        /// ascending order.
        /// </summary>
        List<double> _acF = new List<double>();                 // NOSONAR
        List<double> _ac = new List<double>();
        List<double> _ap = new List<double>();
        /// <summary>
        /// Offsets are stored in ppm; OffCurr and OffTemp scale them by MUHelper.PPM_FACTOR on
        /// every read instead of storing a second value.
        /// </summary>
        double _offCurrPPM;
        double _offTempPPM;
        #endregion

        #region Construction
        /// <summary>
        /// Construct a V.I. sensor
        /// </summary>
        /// <param name="name"></param>
        public BELROFENSensor(string name) : base(name)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the subfolder where this instance searches for documentation
        /// </summary>
        internal override string SubFolder
        {
            // Datasheets are looked up under MUSetup\BELROFENSensors\Documentation.
            get { return "BELROFENSensors"; }
        }

        /// <summary>
        /// Current offset in ppm
        /// </summary>
        public double OffCurrPPM
        {
            get
            {
                return _offCurrPPM;
            }
            private set
            {
                if (value == _offCurrPPM)
                {
                    return;
                }
                _offCurrPPM = value;
                // OffCurr has no setter and is derived from this field, so its change is raised
                // here as well to refresh anything bound to it.
                NotifyPropertyChanged("OffCurrPPM");
                NotifyPropertyChanged("OffCurr");
            }
        }

        /// <summary>
        /// Current offset
        /// </summary>
        public double OffCurr
        {
            get
            {
                return _offCurrPPM * MUHelper.PPM_FACTOR;
            }
        }

        /// <summary>
        /// Temperature offset in ppm
        /// </summary>
        public double OffTempPPM
        {
            get
            {
                return _offTempPPM;
            }
            private set
            {
                if (value == _offTempPPM)
                {
                    return;
                }
                _offTempPPM = value;
                NotifyPropertyChanged("OffTempPPM");
                NotifyPropertyChanged("OffTemp");
            }
        }

        /// <summary>
        /// Temperature offset
        /// </summary>
        public double OffTemp
        {
            get
            {
                return _offTempPPM * MUHelper.PPM_FACTOR;
            }
        }

        /// <summary>
        /// The amplitude error in percent
        /// </summary>
        public IReadOnlyList<double> AC
        {
            get { return _ac; }
            private set
            {
                if (value == _ac)
                {
                    return;
                }
                // The reference check only skips a reassignment of the same instance; any other
                // list is copied, so later changes to the caller's list do not reach the sensor.
                _ac = new List<double>(value);
                NotifyPropertyChanged("AC");
            }
        }

        /// <summary>
        /// The phase error in degree
        /// </summary>
        public IReadOnlyList<double> AP
        {
            get { return _ap; }
            private set
            {
                if (value == _ap)
                {
                    return;
                }
                _ap = new List<double>(value);
                NotifyPropertyChanged("AP");
            }
        }

        /// <summary>
        /// Frequency table for the amplitude and phase error
        /// </summary>
        public IReadOnlyList<double> ACF
        {
            get { return _acF; }
            private set
            {
                if (value == _acF)
                {
                    return;
                }
                _acF = new List<double>(value);
                NotifyPropertyChanged("ACF");
            }
        }
        #endregion

        #region operations
        /// <summary>
        /// Returns false with msg describing the failure; properties assigned before a failing step
        /// keep their new values, e.g. ACF stays updated when AC is missing.
        /// </summary>
        public override bool ReadFromFile(string inputType, string fileName, out string msg)
        {
            // The base chain reads the name, datasheet and shared voltage/current fields first; if
            // it fails, nothing specific to this class is read.
            var baseRead = base.ReadFromFile(inputType, fileName, out msg);
            if (!baseRead)
            {
                return false;
            }

            // The file text is fetched again here because the base read does not hand it down.
            var data = MUHelper.GetAllText(inputType, fileName, out msg);
            if (string.IsNullOrEmpty(data))
            {
                return false;
            }

            // ACF, AC and AP are mandatory: a null or empty list aborts the read with a message
            // naming the missing key.
            var acF = MUHelper.GetDoubleValues("ACF", data, 1.0);
            if (acF == null || acF.Count == 0)
            {
                msg = $"File '{fileName}' does not have ACF values";
                return false;
            }
            ACF = acF;

            var ac = MUHelper.GetDoubleValues("AC", data, 1.0);
            if (ac == null || ac.Count == 0)
            {
                msg = $"File '{fileName}' does not have AC values";
                return false;
            }
            AC = ac;

            var ap = MUHelper.GetDoubleValues("AP", data, 1.0);
            if (ap == null || ap.Count == 0)
            {
                msg = $"File '{fileName}' does not have AP values";
                return false;
            }
            AP = ap;

            // The offsets are optional and take whatever GetDoubleValue returns, with no NaN
            // check.
            OffCurrPPM = MUHelper.GetDoubleValue("OffCurr", data, 1.0);
            OffTempPPM = MUHelper.GetDoubleValue("OffTemp", data, 1.0);
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Fetches the amplitude error for the specified frequency
        /// </summary>
        /// <param name="frequency">The requested frequency</param>
        /// <returns></returns>
        internal double GetAmplitudeError(double frequency)
        {
            // Example with ACF = [50, 400, 1000]: frequency 300 first satisfies 300 <= 400 at
            // index 1 and returns AC[1]; frequency 50 returns AC[0] because the comparison
            // includes equality.
            for (var i = 0; i < _acF.Count; i++)
            {
                if (frequency <= _acF[i])
                {
                    return (_ac[i]);
                }
            }
            // Frequencies above the last breakpoint, e.g. 2000 in the example above, fall through
            // to the last AC entry instead of being extrapolated.
            return _ac[_ac.Count - 1];
        }

        /// <summary>
        /// Fetches the phase error for the specified frequency
        /// </summary>
        /// <param name="frequency">The requested frequency</param>
        internal double GetPhaseError(double frequency)
        {
            // Same first-match lookup as GetAmplitudeError, indexing AP instead of AC; the same
            // example gives AP[1] for 300 and the last AP entry for 2000.
            for (var i = 0; i < _acF.Count; i++)
            {
                if (frequency <= _acF[i])
                {
                    return (_ap[i]);
                }
            }
            return _ap[_ap.Count - 1];
        }

        #endregion

    }


}
