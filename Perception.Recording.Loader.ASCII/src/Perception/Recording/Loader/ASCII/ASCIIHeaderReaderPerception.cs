using System;
using System.Collections.Generic;
using System.Linq;
namespace Perception.Recording.Loader.ASCII
{
    public class ASCIIHeaderReaderPerception : ASCIIHeaderReaderBase
    {
        string m_DataLine1;
        string m_DataLine2;
        string m_DataLine10;
        public ASCIIHeaderReaderPerception(ASCIIReader AsciiReader)
            : base(AsciiReader)
        {
        }
        public override void ReadHeader()
        {
            // With no header lines, the first line is data, so the separator and the number of
            // columns come from it. Two fields give one channel "U"; more give U1, U2 and so on,
            // all in volts. A single field gives no channels.
            if (m_AsRe.NumberOfHeaderLines == 0)
            {
                m_DataLine1 = m_AsRe.ReadLine();
                cSeparator = GetSeparator(m_DataLine1);
                string[] s = m_DataLine1.Split(new char[] { cSeparator });
                ChannelNames = "Time";
                YUnits = "s";
                if (s.Length == 2)
                {
                    ChannelNames = $"Time{cSeparator}U";
                    YUnits = $"s{cSeparator}V";
                }
                else
                {
                    for (int i = 1; i < s.Length; i++)
                    {
                        ChannelNames += cSeparator + $"U{i}";
                        YUnits = $"{YUnits}{cSeparator}V";
                    }
                }
            }
            else
            {
                Path = ReadCommaLine();
                Created = ReadCommaLine();
                string cTimeZone = ReadCommaLine();
                string Time = ReadCommaLine();
                // The time-zone line decides whether the start time is read as UTC or as local
                // time.
                SetPerceptionDateTime(Time, cTimeZone.Contains("UTC"));
                Title = ReadCommaLine();
                m_AsRe.ReadLine();
                ChannelNames = m_AsRe.ReadLine();
                YUnits = m_AsRe.ReadLine();
                m_DataLine1 = m_AsRe.ReadLine();
                cSeparator = GetSeparator(m_DataLine1);
            }
            m_DataLine2 = m_AsRe.ReadLine();
            char d = (char)0xB0;
            YUnits = YUnits.Replace(d, '°');
            string[] aYUnits = YUnits.Split(new char[] { cSeparator });
            if (aYUnits.Length > 0)
                XUnits = aYUnits[0];
            if (aYUnits.Length > 1)
            {
                YUnits = aYUnits[1];
                if (aYUnits.Length > 2)
                {
                    for (int i = 2; i < aYUnits.Length; i++)
                    {
                        YUnits += cSeparator + aYUnits[i]; //rest is local axis
                    }
                }
            }
            for (int i = 3; i <= 10; i++)
            {
                string line = m_AsRe.ReadLine();
                if (string.IsNullOrEmpty(line))
                    break;
            }
            m_DataLine10 = m_AsRe.ReadLine();
            double dDiff = GetTimeDiff(m_DataLine1, m_DataLine10);
            if (!double.IsNaN(dDiff))
            {
                XStep = dDiff / 10;
            }
            else
            {
                //or just take diff of lines 1+2
                dDiff = GetTimeDiff(m_DataLine1, m_DataLine2);
                if (!double.IsNaN(dDiff))
                {
                    XStep = dDiff;
                }
            }
            X0 = getDoubleValue(m_DataLine1, 0);
            if (Double.IsNaN(X0))
            {
                // A first field holding a space is an absolute time stamp. Its offset counts from
                // 0, and the step from GetTimeDiff is kept. Any other unparsable first field marks
                // the step as NaN.
                if (IsAbsoluteTime(m_DataLine1))
                    X0 = 0;
                else
                    XStep = double.NaN;
            }
            string[] aChannelNames = ChannelNames.Split(new char[] { cSeparator });
            if (aChannelNames.Length < 1)
                return;
            XAxisName = aChannelNames[0];
            List<string> l = new List<string>();
            for (int i = 1; i < aChannelNames.Length; i++)
            {
                // Empty names, such as those left by a trailing separator, are dropped.
                if (!string.IsNullOrEmpty(aChannelNames[i]))
                    l.Add(aChannelNames[i]);
            }
            this.aChannelNames = l.ToArray();
        }
        /// <summary>
        /// A space inside the trimmed text is what separates a date from a time of day.
        /// </summary>
        private bool IsAbsoluteTime(string cDataLine)
        {
            if (cDataLine.Trim().Contains(" "))
                return true;
            return false;
        }
        /// <summary>
        /// Seconds from line1 to line2, using the first field of each line. Stamps on the same date
        /// are compared by time of day. Stamps on different dates use the full DateTime difference.
        /// Fractions are added back because GetDateAndTime truncates to whole seconds. Plain
        /// numbers are simply subtracted, and NaN comes from either a missing or an unparsable
        /// value.
        /// </summary>
        private double GetTimeDiff(string line1, string line2)
        {
            if (string.IsNullOrEmpty(line1) || string.IsNullOrEmpty(line2))
                return double.NaN;
            string[] aStr = line1.Split(new char[] { cSeparator });
            DateTime dt1; double dFrac1;
            if (IsAbsoluteTime(aStr[0]))
            {
                GetDateAndTime(aStr[0], false, out dt1, out dFrac1);
                aStr = line2.Split(new char[] { cSeparator });
                DateTime dt2; double dFrac2;
                GetDateAndTime(aStr[0], false, out dt2, out dFrac2);
                if (dt1.Date == dt2.Date)
                {
                    return dt2.TimeOfDay.TotalSeconds + dFrac2 - (dt1.TimeOfDay.TotalSeconds + dFrac1);
                }
                else
                {
                    TimeSpan Diff = dt2 - dt1;
                    return Diff.TotalSeconds + dFrac2 - dFrac1;
                }
            }
            else
            {
                double t1 = getDoubleValue(line1, 0);
                double t2 = getDoubleValue(line2, 0);
                if (double.IsNaN(t1) || double.IsNaN(t2))
                    return double.NaN;
                return t2 - t1;
            }
        }
        private void GetDateAndTime(string formattedTime, bool utc, out DateTime date, out double fraction)
        {
            string cRet = formattedTime.Trim();
            string[] aStr = cRet.Split(new char[] { ' ' });
            string cTime;
            string cDate;
            int year = Year;
            int dayOfYear = 1;
            double Seconds = 0;

            // Three tokens are year, day of year and time. Two are day of year and time, with the
            // year taken from Year. One token is a time only, placed on day 1.
            if (aStr.Length == 3)
            {
                cTime = aStr[2]; // 2010 1 15:40:34.926436
                int t;
                //first digit must be year
                if (Int32.TryParse(aStr[0], out t))
                    year = t;
                cDate = aStr[1];
            }
            else if (aStr.Length == 2)
            {
                cTime = aStr[1]; // 1 21:54:34.926436 -> First number must be DOY
                cDate = aStr[0];
            }
            else
            {
                cTime = aStr[0];  //21:54:34.926436 -> no date at all
                cDate = "1";
            }

            //now let us parse day of year
            int d = 0;
            if (Int32.TryParse(cDate, out d))
                dayOfYear = d;
            //I need to know if the year is right
            //if it then says, that we are in the next year, we need do decrement by one
            DateTime Now = DateTime.Now;
            // A day of the current year that is later than today is taken to belong to last year.
            // If today is day 100, day 200 maps to the year before.
            if (year == Now.Year && dayOfYear > Now.DayOfYear) //explicitly not soft!! == ignore eq in last year
                year--;

            //now let us parse seconds
            cTime = cTime.Trim();
            string[] Times = cTime.Split(new char[] { ':' });
            int h = 0;
            if (Times.Length > 0 && Int32.TryParse(Times[0], out h))
                Seconds = h * 3600;
            int m = 0;
            if (Times.Length > 1 && Int32.TryParse(Times[1], out m))
                Seconds += m * 60;

            double s = 0;
            if (Times.Length > 2)
            {
                string sec = ASCIIHeaderReaderBase.CommaDotReplacement(Times[2]); // seconds
                if (Double.TryParse(sec, out s))
                    Seconds += s;
            }
            // The DateTime constructor throws for hours outside 0 to 23 or minutes outside 0 to
            // 59. Days and whole seconds are added after construction. "2010 1 15:40:34.926436"
            // gives 1 January 2010 15:40:34, with a fraction of 0.926436.
            DateTime dtStart = new DateTime(year, 1, 1, h, m, 0, utc ? DateTimeKind.Utc : DateTimeKind.Local);
            dtStart = dtStart.AddDays(dayOfYear - 1);
            double dAdd = Math.Floor(s);
            dtStart = dtStart.AddSeconds(dAdd);
            // A Local-kind value is shifted to UTC by the machine's time zone, while a Utc-kind
            // value stays as it is.
            date = dtStart.ToUniversalTime();
            fraction = s - dAdd;
        }
        //parse Perception String and convert to UTC
        private void SetPerceptionDateTime(string cDateTime, bool utc)
        {
            double dFrac;
            DateTime dtUtc;
            GetDateAndTime(cDateTime, utc, out dtUtc, out dFrac);
            nYearDay = dtUtc.DayOfYear;
            Year = dtUtc.Year;
            dTimeOfDay = dtUtc.TimeOfDay.TotalSeconds + dFrac;
        }
        /// <summary>
        /// The first line is trimmed so that padding is not mistaken for a space separator. The
        /// separators are tried in the order ';', tab, ',', space, and ';' is the fallback.
        /// </summary>
        private char GetSeparator(string cDataLine)
        {
            cDataLine = cDataLine.Trim();
            if (cDataLine.Contains(';'))
                return ';';
            else if (cDataLine.Contains('\t'))
                return '\t';
            else if (cDataLine.Contains(','))
                return ',';
            else if (cDataLine.Contains(' '))
                return ' ';
            return ';';
        }
        /// <summary>
        /// Returns the text after the first colon, trimmed. "Time: 12:00:00" gives "12:00:00". A
        /// line with no colon, or with one at position 0, is returned as read. An empty or missing
        /// line gives an empty string.
        /// </summary>
        private string ReadCommaLine()
        {
            string cLine = m_AsRe.ReadLine();
            if (string.IsNullOrEmpty(cLine))
                return string.Empty;
            int n = cLine.IndexOf(':');
            if (n > 0)
            {
                cLine = cLine.Substring(n + 1);
                cLine = cLine.Trim();
            }

            return cLine;
        }
    }
}
