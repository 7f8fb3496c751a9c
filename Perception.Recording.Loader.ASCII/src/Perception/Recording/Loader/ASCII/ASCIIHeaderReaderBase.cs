/*
 * Holds the header fields that the ASCII header readers fill, plus the parsing helpers they share.
 * The constructor sets Year, nYearDay and dTimeOfDay from the file's creation time, so a header
 * with no usable date still has a start time. SetDateTime overwrites these fields when a date
 * parses. Derived readers override ReadHeader, read lines through m_AsRe in file order and set
 * cSeparator. They must do this before calling getDoubleValue, because it splits on that
 * separator.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using System.Globalization;

namespace Perception.Recording.Loader.ASCII
{
    public abstract class ASCIIHeaderReaderBase
    {
        internal ASCIIReader m_AsRe;
        internal string[] aChannelNames;

        public string Path;
        public string Created;
        public string Title;
        public string ChannelNames;
        public string YUnits;
        public string XUnits;
        public string XAxisName;
        public double X0;
        public double XStep;
        private double m_XScale=1;
        public int Year { get; set; }
        public int nYearDay;
        public double dTimeOfDay;
        public int nNumberOfSamples;
        protected string m_YScaleFactors;
        public string YScaleFactors
        {
            get
            {
                return m_YScaleFactors;
            }
        }
        
        public double XScale { get { return m_XScale; } set { m_XScale = value; } }
        internal char cSeparator = ';';
        internal int nNumberOfHeaderLines = 8;
        public ASCIIHeaderReaderBase(ASCIIReader AsciiReader)
        {
            m_AsRe = AsciiReader;
            // -1 marks the sample count as unknown until a header reader finds one.
            nNumberOfSamples = -1;
            m_YScaleFactors = string.Empty;
            //default: create time from file-time
            DateTime dtCreate = System.IO.File.GetCreationTime(m_AsRe.Filename);
            TimeZoneInfo localTimezone = TimeZoneInfo.Local;

            // Only the whole hours of the zone's standard offset are taken off, so daylight saving
            // and part-hour offsets are ignored. At UTC+1, a creation time of 10:00 becomes 09:00.
            int nUtcOffset = localTimezone.BaseUtcOffset.Hours;
            dtCreate = dtCreate.AddHours(-1*nUtcOffset);
            Year= dtCreate.Year;
            nYearDay = dtCreate.DayOfYear;
            // The time of day is stored in seconds: milliseconds divided by 1000.
            dTimeOfDay = dtCreate.TimeOfDay.TotalMilliseconds / 1000;
        }
        public virtual void ReadHeader()
        {
        }

        /// <summary>
        /// Returns field nIndex of a separated line, parsed in the current culture after its
        /// decimal mark is normalised. With ';' as separator, "0,5;1.2" at index 1 gives 1.2. An
        /// empty line, a missing field or unparsable text gives NaN, which callers test to mark the
        /// time axis unusable.
        /// </summary>
        protected Double getDoubleValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr))
                return double.NaN;
            string[] aStr;
            aStr = cStr.Split(new char[] { cSeparator });
            if (aStr==null)
                return double.NaN;
            if (nIndex >= aStr.Length)
                return double.NaN;

            string d = CommaDotReplacement(aStr[nIndex]);
            double dValue;
            if (Double.TryParse(d, out dValue))
            {
                return dValue;
            }
            return double.NaN;
        }
                
        /// <summary>
        /// Trims spaces and turns both '.' and ',' into the current culture's decimal separator.
        /// Under a dot culture, "1,5" becomes "1.5", so files written with either decimal mark
        /// parse the same way.
        /// </summary>
        internal static string CommaDotReplacement(string cStr)
        {
            cStr=cStr.Trim(new char[] {' '});
            //either our decimal point is a comma: replace point by comma
            if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                cStr= cStr.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            else
            //or our decimal point is a dot:replace comma by point
                cStr = cStr.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); 

            return cStr;
        }

        /// <summary>
        /// Splits fractional seconds off the time, because the combined date-time string is parsed
        /// to whole seconds and the fraction is added later. "12:30:05.25" is passed on as
        /// "12:30:5" with 0.25. A time with fewer than three colon parts is passed on unchanged,
        /// with no fraction.
        /// </summary>
        internal virtual void SetDateTime(string cDate, string cTime)
        {
            //in the old version, the current time was also assigned to the samples
            //in the new version, if time is given in decimal seconds, we will use that!
            double decSeconds = 0;
            cTime = cTime.Trim();
            string[] aTime = cTime.Split(new char[] { ':' });
            if (aTime.Length > 2)
            {
                double Seconds = 0;
                string cSeconds = CommaDotReplacement(aTime[2]);
                if (Double.TryParse(cSeconds, out Seconds))
                {
                    int nSeconds = (int)Math.Floor(Seconds);
                    decSeconds = Seconds - nSeconds;
                    cTime = String.Format("{0}:{1}:{2}", aTime[0], aTime[1],nSeconds);
                }
            }
            SetDateTime(cDate + " " + cTime, decSeconds);
        }
        /// <summary>
        /// Parses with the current culture, assuming local time. Like the constructor, it takes off
        /// only the whole hours of the standard offset. If parsing fails, the previous values stay,
        /// which by default are the file's creation time.
        /// </summary>
        internal virtual void SetDateTime(string cDateTime, double DecimalSeconds=0)
        {
            IFormatProvider Format = Thread.CurrentThread.CurrentCulture;
            DateTime dt;
            if (DateTime.TryParse(cDateTime, Format, DateTimeStyles.AssumeLocal, out dt))
            {
                TimeZoneInfo localTimezone = TimeZoneInfo.Local;

                int nUtcOffset = localTimezone.BaseUtcOffset.Hours;
                dt = dt.AddHours(-1 * nUtcOffset);
                Year = dt.Year;
                nYearDay = dt.DayOfYear;
                dTimeOfDay = dt.TimeOfDay.TotalSeconds + DecimalSeconds;
            }
        }
    }
}
