/*
 * Turns a delimited text file of samples into a recording for the loader framework.
 * CSVRecordingLoader accepts a .csv file by checking its first lines, and CSVRecording then builds
 * one group holding one CSVRecorder. That recorder's CSVReader first detects whether the file has
 * a six-line header, then runs a header reader and seeks the stream back to the start. It then
 * fills the XHeader and one YHeader per column, and reads every data line into a cached array. The
 * recorder then builds one CSVChannel per YHeader and one sweep from X0, XStep and SampleCount.
 * Waveform requests run one at a time under a lock and copy slices out of the cached array.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Perception.Core.Diagnostics;
using System.Runtime.InteropServices;
using Perception.Recording.Loader.Base;
using System.Globalization;
using System.Threading;


namespace Perception.Recording.Loader.CSV
{
    #region defineenum

    /// <summary>
    /// fiPerception marks a file whose six header lines come before the data, and fiDataNoHeader
    /// marks one whose data starts on the first line.
    /// </summary>
    public enum CSVFiletype
    {
        fiPerception,
        fiDataNoHeader
    }
    #endregion

   
    /// <summary>
    /// Describes the time axis shared by all channels; ReadData sets SampleCount after the
    /// constructor has copied the other fields from the header reader.
    /// </summary>
    public struct XHeader
    {
        public string Name;
        public int ChannelCount;
        public string XUnits;
        public double X0;
        public double XStep;
        public string RecordingComment;
        public int SampleCount;
        public int Year;                // Year
        public int nYearDay;            // day of Year
        public double dTimeOfDay;       // time of day in seconds
    }

    /// <summary>
    /// Describes one data column; setYHeadersMaxMin fills Maximum and Minimum once the column has
    /// been read, and StartTime repeats the X0 of the first data line.
    /// </summary>
    public struct YHeader
    {
        public string Name;
        public string YUnits;
        public double StartTime;
        public double Maximum;
        public double Minimum;
    }

    public abstract class CSVHeaderReaderBase
    {
        public string Path = null;              // Path of recording
        public string HeaderTimeFormat = null;  // Header Time Format
        public string Title = null;             // Titel of recording 
        public string ChannelNames = null;      // ChannelNames
        public string YUnits = null;            // Y-Einheit 
        public string XUnits = null;            // X-Einheit
        public string XAxisName = null;         // X-Axis Name
        public double X0 = 0;                   // Start-Time value of recording in seconds   
        public double XStep = 0;                // Delta between 2 samples in seconds
        public int Year;                        // Year
        public int nYearDay;                    // day of Year
        public double dTimeOfDay;               // time of day in seconds
        internal CSVReader m_CSVRe = null;      // CSV-Reader
        internal string[] aChannelNames = null; // array of all Channel-Names without X-Axis-Name
        private double m_YScale = 1;
        /// <summary>
        /// Multiplies the values only when the file has a single data column; ReadData reads
        /// columns unscaled when there are several.
        /// </summary>
        public double YScale
        {
            get { return m_YScale; }
            set { m_YScale = value; }
        }
        private double m_XScale = 1.0;
        /// <summary>
        /// Multiplies the X values of the later data lines used to work out XStep, but not X0
        /// itself.
        /// </summary>
        public double XScale
        {
            get { return m_XScale; }
            set { m_XScale = value; }
        }
        internal char cSeparator = ';';         // Column Separator,
                                                // depends on actual CSV file

        internal int nNumberOfHeaderLines = 8;


        /// <summary>
        /// Gives Year, nYearDay and dTimeOfDay defaults from the file's creation time, so a header
        /// without a year keeps the file's year. Only the whole hours of the standard UTC offset
        /// are taken off, so daylight saving time is not included. For example, a file created at
        /// 14:00 local time in a UTC+2 zone gives 12:00 and dTimeOfDay 43200.
        /// </summary>
        public CSVHeaderReaderBase(CSVReader CsvReader)
        {
            m_CSVRe = CsvReader;

            DateTime filetime = System.IO.File.GetCreationTime(m_CSVRe.Filename);
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            int offset = localZone.BaseUtcOffset.Hours;
            filetime = filetime.AddHours(-offset);

            Year = filetime.Year; // make default year as in file creation date
            nYearDay = filetime.DayOfYear;
            dTimeOfDay = filetime.TimeOfDay.TotalMilliseconds / 1000.0;
        }
        public virtual void ReadHeader() { }

        /// <summary>
        /// Picks column nIndex of a separated line and parses it in the current culture after
        /// swapping commas and dots. An empty line, a missing column or unparsable text gives NaN.
        /// For example, "1;0,5" at index 1 gives 0.5.
        /// </summary>
        protected double getDoubleValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr))
                return double.NaN;

            string[] aStr = cStr.Split(cSeparator);
            if (aStr == null)
                return double.NaN;

            if (nIndex >= aStr.Length)
                return double.NaN;

            string cVal = CommaDotReplacement(aStr[nIndex]);

            double dVal = 0;
            if (double.TryParse(cVal, out dVal))
                return dVal;

            return double.NaN;
        }


        /// <summary>
        /// Trims the text and turns whichever of comma or dot is foreign to the current culture
        /// into its decimal separator, so "2.5" parses under a comma culture and "2,5" under a dot
        /// culture.
        /// </summary>
        internal static string CommaDotReplacement(string cStr)
        {
            cStr = cStr.Trim();

            // if the CurrentCulture is a comma culture 
            // (which is mostly the case in Europe)
            // we dont want to have a dot in a string which shall
            // later be parsed as double
            if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator
                == ",")
            {
                cStr = cStr.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            }
            else
                cStr = cStr.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            return cStr;

        }

        /// <summary>
        /// Splits the fractional seconds off the time before parsing, so "12:30:15.25" is parsed as
        /// "12:30:15" and the 0.25 is added back by the overload below.
        /// </summary>
        internal virtual void SetDateTime(string cDate, string cTime)
        {
            double dDecimalSeconds = 0;

            cTime = cTime.Trim();
            string[] mTimeParts = cTime.Split(new Char[] { ':' });
            if (mTimeParts.Length > 2)
            {
                double dSeconds = 0.0;
                string cSeconds = CommaDotReplacement(mTimeParts[2]);
                if (double.TryParse(cSeconds, out dSeconds))
                {
                    int nSeconds = (int)Math.Floor(dSeconds);
                    dDecimalSeconds = dSeconds - nSeconds;

                    cTime = string.Format("{0}:{1}:{2}", mTimeParts[0], mTimeParts[1], nSeconds);
                }
            }

            SetDateTime(cDate + " " + cTime, dDecimalSeconds);
        }

        /// <summary>
        /// When parsing fails, Year, nYearDay and dTimeOfDay keep their previous values. On success
        /// the standard UTC offset hours are subtracted, as in the constructor.
        /// </summary>
        internal virtual void SetDateTime(string cDateTime, double DecimalSeconds = 0.0)
        {
            IFormatProvider provider = System.Threading.Thread.CurrentThread.CurrentCulture;

            DateTime dt;
            if (DateTime.TryParse(cDateTime, provider, DateTimeStyles.AssumeLocal, out dt))
            {
                TimeZoneInfo localZone = TimeZoneInfo.Local;
                int offset = localZone.BaseUtcOffset.Hours;
                dt=dt.AddHours(-offset);

                Year = dt.Year;
                nYearDay = dt.DayOfYear;
                dTimeOfDay = dt.TimeOfDay.TotalSeconds + DecimalSeconds;
            }
        }
    }

    public class CSVHeaderReaderPerception : CSVHeaderReaderBase
    {
        // Data L1 and L2 are stored for determination of 
        // XStep
        private string m_DataLine1;
        private string m_DataLine2;
        /// <summary>
        /// After ReadHeader this holds the line ten steps after m_DataLine1 (the eleventh data line
        /// when there are no empty lines), or null if the file ends first.
        /// </summary>
        private string m_DataLine10;


        public CSVHeaderReaderPerception(CSVReader CSVReader)
            : base(CSVReader)
        {
        }

        public override void ReadHeader()
        {
            for (int i = 0; i < 6; i++)
                m_CSVRe.ReadLine();

            string cSeparatorLine = m_CSVRe.ReadLine();
            cSeparator = GetSeparator(cSeparatorLine);
            // StreamReader reads ahead into a buffer, so the buffer is dropped before the base
            // stream is seeked; otherwise the next ReadLine would return stale text.
            m_CSVRe.DiscardBufferedData();
            m_CSVRe.BaseStream.Seek(0, SeekOrigin.Begin);


            // If we have a file with no header lines, we determine the ChannelNames 
            // and Y-Units from the number of columns
            if (m_CSVRe.NumberOfHeaderLines == 0)
            {
                HeaderTimeFormat = "";
                string[] vLine = cSeparatorLine.Split(cSeparator);
                ChannelNames = "Time";
                YUnits = "s";

                // Column names are made up from the column count: two columns give "Time;U", and
                // four give "Time;U1;U2;U3" with units "s;V;V;V".
                if (vLine.Length == 2)
                {
                    ChannelNames = "Time" + cSeparator.ToString()+ "U";
                    YUnits = "s" + cSeparator.ToString()+ "V";
                }
                else
                {
                    for (int i = 1; i < vLine.Length; i++)
                    {
                        ChannelNames = ChannelNames + cSeparator.ToString() + string.Format("U{0}", i);
                        YUnits = YUnits + cSeparator.ToString() + "V";
                    }
                }
                // As in the header case, the first unit belongs to the X axis.
                XUnits = "s";
                // Drops the first unit: "s;V;V;V" becomes "V;V;V". With no separator present
                // IndexOf returns -1, so the whole string is kept.
                YUnits = YUnits.Substring(YUnits.IndexOf(cSeparator) + 1);
            }
            else
            {
                Path = ReadHeaderLine(1);         // to analyze Recording Time
                Title = ReadHeaderLine(1);        // to analyze Filename



                HeaderTimeFormat = ReadHeaderLine(1); // to analyze CSV Version

                string cTimeDate = ReadHeaderLine(1);


                SetPerceptionDateTime(cTimeDate);

                ChannelNames = m_CSVRe.ReadLine();                                    // Channel names

                YUnits = m_CSVRe.ReadLine();                                          // Y Units

                // The first unit belongs to the X column and the rest are joined again: "s;V;A"
                // gives XUnits "s" and YUnits "V;A".
                string[] vYInfo = YUnits.Split(cSeparator);
                if (vYInfo.Length > 0)
                    XUnits = vYInfo[0];
                if (vYInfo.Length > 1)
                    YUnits = vYInfo[1];
                if (vYInfo.Length > 2)
                {
                    for (int i = 2; i < vYInfo.Length; i++)
                        YUnits += cSeparator.ToString() + vYInfo[i];
                }
            }
            m_DataLine1 = m_CSVRe.ReadLine();
            m_DataLine2 = m_CSVRe.ReadLine();

            string data;
            for (int i = 3; i <= 10; i++)
            {
                data = m_CSVRe.ReadLine();
                if (string.IsNullOrEmpty(data))
                    break;
            }
            m_DataLine10 = m_CSVRe.ReadLine();

           
                
            
            // Sometimes there is one empty line in line 10 (data ends in line 9)
            // In this case we check line 11 line for data.

            X0 = getDoubleValue(m_DataLine1, 0);
            // Without a readable X0 no step can be derived, so the sweep gets a NaN step.
            if (double.IsNaN(X0))
            {
                XStep=double.NaN;
            }
            else if (string.IsNullOrEmpty(m_DataLine10))    // X-Step can be calculated, but due to low recording length only
            {
                // With too few lines for the ten-step span, the step is the gap between the first
                // two lines: 0.5 and 0.502 give 0.002.
                double X1_deltat = getDoubleValue(m_DataLine2, 0)*XScale;
                if (double.IsNaN(X1_deltat))
                {
                    XStep = double.NaN;                    
                }
                else
                {
                    XStep = X1_deltat - X0;
                }
            }
            else
            {
                double X10_deltat = getDoubleValue(m_DataLine10, 0)*XScale;
                if (double.IsNaN(X10_deltat))
                {
                    XStep = double.NaN;                    
                }
                else
                {
                    // With X0 0 and an eleventh line at 0.01, XStep is 0.01 / 10 = 0.001.
                    XStep = (X10_deltat - X0) / 10;
                }
            }

            #region aChannelNames

            // The first name belongs to the X axis: "Time;U1;U2" gives XAxisName "Time" and
            // channels U1 and U2.
            string[] vStr = ChannelNames.Split(cSeparator);
            if (vStr.Length < 1)
                return;

            XAxisName = vStr[0];
            aChannelNames = new string[vStr.Length - 1];
            for (int i = 0; i < aChannelNames.Length; i++)
                aChannelNames[i] = vStr[i + 1];
            #endregion
        }

        /// <summary>
        /// The day number comes before the clock text: "45 13:05:30.5" gives nYearDay
        /// 45 and dTimeOfDay 47130.5 (46800 + 300 + 30.5).
        /// </summary>
        private void SetPerceptionDateTime(string cDateTime)
        {
            cDateTime = cDateTime.Trim();
            string[] vDateTime = cDateTime.Split(new Char[] { ' ' });

            string cTime = null, cDate = null;
            int nJulDay;
            // The token count selects the layout: three tokens are year, day and time; two are day
            // and time; one is time alone, with day 1 and the year from the file's creation time.
            if (vDateTime.Length == 3) // both date and time available
            {
                cTime = vDateTime[2];

                int nYear = 2010;
                if (Int32.TryParse(vDateTime[0], out nYear))
                {
                    Year = nYear;
                }

                cDate = vDateTime[1];
            }
            else if (vDateTime.Length == 2) // no Year, only day and time
            {
                cTime = vDateTime[1];
                cDate = vDateTime[0];
            }
            else // no year and Julien day => we assume 1
            {
                cTime = vDateTime[0];
                cDate = "1";
            }

            nJulDay = 0;
            if (Int32.TryParse(cDate, out nJulDay))
            {
                nYearDay = nJulDay;
            }

            // A day later in the current year than today's date is taken to belong to last year.
            // For example, header day 45 read on day 40 gives Year minus one.
            DateTime now = DateTime.Now;
            if (Year == now.Year)
                if (nYearDay > now.DayOfYear)
                    Year--;

            cTime = cTime.Trim();
            string[] mTime = cTime.Split(new Char[] { ':' });
            double dTimeInSeconds = 0;
            // Missing or unparsable hour, minute or second parts add nothing, so "13" alone gives
            // 46800.
            if (mTime.Length > 0)
            {
                int nHour = 0;
                if (Int32.TryParse(mTime[0], out nHour))
                    dTimeInSeconds = nHour * 60 * 60;
            }
            if (mTime.Length > 1)
            {
                int nMin = 0;
                if (Int32.TryParse(mTime[1], out nMin))
                    dTimeInSeconds += nMin * 60;
            }
            if (mTime.Length > 2)
            {
                double dSec = 0;
                string cSec = CommaDotReplacement(mTime[2]);
                if (double.TryParse(cSec, out dSec))
                    dTimeInSeconds += dSec;
            }
            dTimeOfDay = dTimeInSeconds;
        }

        /// <summary>
        /// Semicolon is tested first, so "1,5;2,5" gives ';' and its decimal commas are not taken
        /// as separators. Then tab, comma and space are tested, and ';' is the default when none
        /// appears.
        /// </summary>
        private char GetSeparator(string cDataLine)
        {
            cDataLine = cDataLine.Trim(new Char[] { ' ' });
            if (cDataLine.Contains(";"))
                return ';';
            if (cDataLine.Contains('\t'))
                return '\t';
            if (cDataLine.Contains(','))
                return ',';
            if (cDataLine.Contains(' '))
                return ' ';
            return ';';
        }
        /// <summary>
        /// Returns the trimmed column nCol of the next line, or an empty string when that line or
        /// column is missing: "Recording title:;Test" with nCol 1 gives "Test".
        /// </summary>
        private string ReadHeaderLine(int nCol)
        {
            string cLine = m_CSVRe.ReadLine();
            if (string.IsNullOrEmpty(cLine))
                return string.Empty;
            string[] vParts = cLine.Split(cSeparator);
            if (vParts.Length > nCol)
            {
                return vParts[nCol].Trim(new Char[] { ' ' });
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// Reads the whole file once in its constructor. The header reader shares this reader's stream
    /// and rewinds it, so the header must be read before ReadData.
    /// </summary>
    public class CSVReader : StreamReader
    {
        /// <summary>
        /// Starts as ';' and takes the header reader's detected separator once ReadHeader has run;
        /// getDoubleValue and getStringValue split with it.
        /// </summary>
        private char m_Separator = ';';
        private int m_NumberOfHeaderLines = 6;
        private CSVHeaderReaderBase m_CSVhdr = null;
        private XHeader m_XHeader;
        private List<YHeader> m_YHeaders = null;
        private string m_Filename = null;
        /// <summary>
        /// Holds a double[] per sample when there is one channel, or a double[sample, channel]
        /// array otherwise, and Waveform casts it back to the matching shape.
        /// </summary>
        private object m_oData = null;
        private CSVFiletype m_CSVFiletype;

        internal int NumberOfHeaderLines
        {
            get { return m_NumberOfHeaderLines; }
        }
        internal CSVHeaderReaderBase CSVhdr
        {
            get { return m_CSVhdr; }
        }

        internal XHeader XHeader
        {
            get { return m_XHeader; }
        }

        internal List<YHeader> YHeaders
        {
            get { return m_YHeaders; }
        }
        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        public CSVReader(string path)
            : base(path)
        {
            m_Filename = path;

            // The file type decides only the number of header lines skipped; both cases use the
            // same header reader, which checks NumberOfHeaderLines to choose its branch.
            m_CSVFiletype = GetCSVFiletype();

            switch (m_CSVFiletype)
            {
                case CSVFiletype.fiPerception:
                    m_CSVhdr = new CSVHeaderReaderPerception(this);
                    // This ';' is a starting value that ReadHeader replaces with the separator
                    // found in the file.
                    m_CSVhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 6;
                    break;

                case CSVFiletype.fiDataNoHeader:
                    m_CSVhdr = new CSVHeaderReaderPerception(this);
                    m_CSVhdr.cSeparator = m_Separator;
                    m_NumberOfHeaderLines = 0;
                    break;
            }


            if (m_CSVhdr == null)
                return;
            m_CSVhdr.ReadHeader();

            m_XHeader = new XHeader();
            m_Separator = m_CSVhdr.cSeparator;

            // With no data columns the constructor stops here, leaving YHeaders unset and reading
            // no data.
            if (m_CSVhdr.aChannelNames.Length < 1)
                return;

            m_XHeader.ChannelCount = m_CSVhdr.aChannelNames.Length;
            m_XHeader.X0 = m_CSVhdr.X0;
            m_XHeader.XStep = m_CSVhdr.XStep;
            m_XHeader.Name = m_CSVhdr.XAxisName;
            m_XHeader.RecordingComment = m_CSVhdr.Title;
            m_XHeader.XUnits = m_CSVhdr.XUnits;
            m_XHeader.Year = m_CSVhdr.Year;
            m_XHeader.nYearDay = m_CSVhdr.nYearDay;
            m_XHeader.dTimeOfDay = m_CSVhdr.dTimeOfDay;

            m_YHeaders = new List<YHeader>();

            for (int i = 0; i < m_XHeader.ChannelCount; i++)
            {
                YHeader yhdr = new YHeader();
                yhdr.Name = m_CSVhdr.aChannelNames[i];
                // Because ReadHeader removed the X unit from YUnits, unit index i lines up with
                // channel index i.
                yhdr.YUnits = getStringValue(m_CSVhdr.YUnits, i);
                yhdr.StartTime = m_XHeader.X0;

                m_YHeaders.Add(yhdr);
            }

            // Loads every sample now, so later calls to ReadData from InitData or Waveform return
            // at once.
            ReadData();
        }

        /// <summary>
        /// Only the first two lines are checked. Both must be numeric, and the first must not start
        /// with "Recording title:", for the file to count as headerless; otherwise the six-line
        /// header layout is assumed.
        /// </summary>
        private CSVFiletype GetCSVFiletype()
        {
            CSVFiletype eFiletype = CSVFiletype.fiPerception;

            DiscardBufferedData();
            BaseStream.Seek(0, SeekOrigin.Begin);

            string cLine = ReadLine();
            string cLine1 = ReadLine();
            cLine = cLine.Trim(new Char[] { ' ' });
            cLine1 = cLine1.Trim(new Char[] { ' ' });

            if (cLine.StartsWith("Recording title:", StringComparison.CurrentCultureIgnoreCase) == false)
            {
                if (CSVRecordingLoader.IsNumericLine(cLine))
                {
                    if (CSVRecordingLoader.IsNumericLine(cLine1))
                        eFiletype = CSVFiletype.fiDataNoHeader;
                }
            }

            try
            {
                DiscardBufferedData();
                BaseStream.Seek(0, SeekOrigin.Begin);
            }
            catch (Exception Ex)
            {
                DiagnosticsLogger.ReportException(Ex);
            }

            return eFiletype;


        }

        private double getDoubleValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr))
                return double.NaN;

            string[] aStr = cStr.Split(m_Separator);
            if (aStr == null)
                return double.NaN;

            if (nIndex >= aStr.Length)
                return double.NaN;

            string cVal = CSVHeaderReaderBase.CommaDotReplacement(aStr[nIndex]);

            double dVal = 0;
            if (double.TryParse(cVal, out dVal))
                return dVal;

            return double.NaN;
        }
        private string getStringValue(string cStr, int nIndex)
        {
            if (string.IsNullOrEmpty(cStr))
                return string.Empty;

            string[] aStr = cStr.Split(m_Separator);
            if (aStr == null)
                return string.Empty;

            if (nIndex >= aStr.Length)
                return string.Empty;

            return aStr[nIndex];
        }

        /// <summary>
        /// Loads the samples once and returns early after that. It rewinds, skips the header lines
        /// and keeps every remaining line, so SampleCount counts all lines after the header, and a
        /// blank or unparsable cell becomes NaN.
        /// </summary>
        public void ReadData()
        {
            if (m_oData != null)
                return;
            DiscardBufferedData();
            BaseStream.Seek(0, SeekOrigin.Begin);

            for (int i = 0; i < m_NumberOfHeaderLines; i++)
                ReadLine();



            List<string> list = new List<string>();

            string cLine;
            while ((cLine = ReadLine()) != null)
                list.Add(cLine);

            m_XHeader.SampleCount = list.Count;


            // NaN compares false with everything, so NaN samples leave the running maximum and
            // minimum unchanged.
            double Ymax = double.MinValue;
            double Ymin = double.MaxValue;


            // A single column is stored flat and scaled by YScale; the multi-column path below
            // stores a two-dimensional array without scaling.
            if (m_YHeaders.Count == 1)
            {
                double[] ydoubleArray;
                ydoubleArray = new double[m_XHeader.SampleCount];
                for (int i = 0; i < m_XHeader.SampleCount; i++)
                {
                    ydoubleArray[i] = getDoubleValue(list[i], 1) * m_CSVhdr.YScale;
                    if (ydoubleArray[i] > Ymax)
                        Ymax = ydoubleArray[i];
                    if (ydoubleArray[i] < Ymin)
                        Ymin = ydoubleArray[i];

                }
                m_oData = ydoubleArray;
                setYHeadersMaxMin(0, Ymax, Ymin);
                return;
            }

            double[] dYMaxArray = new double[m_YHeaders.Count];
            double[] dYMinArray = new double[m_YHeaders.Count];
            for (int j = 0; j < m_YHeaders.Count; j++)
            {
                dYMaxArray[j] = double.MinValue;
                dYMinArray[j] = double.MaxValue;
            }


            double[,] yandoubleArray = new double[m_XHeader.SampleCount, m_YHeaders.Count];
            for (int i = 0; i < m_XHeader.SampleCount; i++)
                for (int j = 0; j < m_YHeaders.Count; j++)
                {
                    // File column j + 1 goes to channel j because column 0 holds the X values.
                    yandoubleArray[i, j] = getDoubleValue(list[i], j + 1);
                    if (yandoubleArray[i, j] > dYMaxArray[j])
                        dYMaxArray[j] = yandoubleArray[i, j];
                    if (yandoubleArray[i, j] < dYMinArray[j])
                        dYMinArray[j] = yandoubleArray[i, j];
                }

            m_oData = yandoubleArray;

            for (int j = 0; j < m_YHeaders.Count; j++)
                setYHeadersMaxMin(j, dYMaxArray[j], dYMinArray[j]);
        }

        /// <summary>
        /// YHeader is a struct, so the list indexer gives a copy. The header is rebuilt and stored
        /// back in the list, which is what makes the new range stick.
        /// </summary>
        private void setYHeadersMaxMin(int nIndex, double dMaxVal, double dMinVal)
        {
            YHeader yhdr = new YHeader();
            yhdr.Name = m_YHeaders[nIndex].Name;
            yhdr.YUnits = m_YHeaders[nIndex].YUnits;
            yhdr.StartTime = m_YHeaders[nIndex].StartTime;
            // A flat column is widened by a tenth of its size: 5 and 5 become 5.5 and 4.5. A flat
            // column of zeros stays 0 to 0.
            if (dMaxVal== dMinVal)
            {
                double dDelta = 0.1*Math.Abs(dMaxVal);

                dMaxVal+=dDelta;
                dMinVal-=dDelta;
            }
            yhdr.Maximum = dMaxVal;
            yhdr.Minimum = dMinVal;
            m_YHeaders[nIndex] = yhdr;
        }

        /// <summary>
        /// FirstSample is 1-based, so sample FirstSample is read from array index FirstSample - 1.
        /// With one channel nChannelID is not used.
        /// </summary>
        public void Waveform(int nChannelID, int FirstSample, int ResultCount, out object Data)
        {
            Data = null;

            if (m_oData == null)
            {
                ReadData();
                if (m_oData == null)
                    return;
            }

            // Clamps the count to the samples left: with 100 samples, FirstSample 91 and
            // ResultCount 20, only 10 values are returned, from indices 90 to 99.
            if (ResultCount > m_XHeader.SampleCount - FirstSample + 1)
                ResultCount = m_XHeader.SampleCount - FirstSample + 1;

            double[] ytargetArray = new double[ResultCount];
            if (m_YHeaders.Count == 1)
            {
                double[] ythisArray = m_oData as double[];
                for (int i = 0; i < ResultCount; i++)
                    ytargetArray[i] = ythisArray[FirstSample + i - 1];
                Data = ytargetArray;
                return;
            }

            double[,] yandThisArray = m_oData as double[,];
            for (int i = 0; i < ResultCount; i++)
                ytargetArray[i] = yandThisArray[FirstSample + i - 1, nChannelID];
            Data = ytargetArray;
        }
    }
    /// <summary>
    /// Owns the CSVReader and exposes its headers as channels and one sweep for the framework.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CSVRecorder : DataRecorder, IDisposable
    {
        
        private bool m_Valid;
        private CSVReader m_Reader;

        private string m_strComment;
        public string Comment
        {
            get { return m_strComment; }
            set { m_strComment = value; }
        }
        public bool Valid
        {
            get { return m_Valid; }
        }

        /// <summary>
        /// Lets waveform requests from several channels run one at a time through the shared
        /// reader, whose ReadData rewinds and reads the stream when no data is cached.
        /// </summary>
        private Object m_MyLock = new Object();

        /// <summary>
        /// When the file is missing, m_Reader stays null and the comment is empty.
        /// </summary>
        public CSVRecorder(string RecorderName, string Filename, DataGroup Group)
            : base(RecorderName, Group)
        {
            if (System.IO.File.Exists(Filename))
            {
                m_Reader = new CSVReader(Filename);
                m_strComment = m_Reader.XHeader.RecordingComment;
                SetRecordingTime();
            }
            else
                m_strComment = string.Empty;

            // This is set after either branch, so Valid is true whether or not the file existed.
            m_Valid = true;
        }

        /// <summary>
        /// Uses the header time only when the recording has no time of day yet (NaN), so a time
        /// already set on the recording wins.
        /// </summary>
        private void SetRecordingTime()
        {
            int Year, YearDay;
            double TimeOfDay;

            DataRecording ThisRecording = this.Recording as DataRecording;
            ThisRecording.GetUTCTime(out Year, out YearDay, out TimeOfDay);
            if (double.IsNaN(TimeOfDay))
                ThisRecording.SetUTCTime(m_Reader.XHeader.Year, m_Reader.XHeader.nYearDay, m_Reader.XHeader.dTimeOfDay);
        }

        protected override void InitChannels()
        {
            for (int i = 0; i < m_Reader.YHeaders.Count; i++)
            {
                // The channel ID is the index into YHeaders, which is also the column index of the
                // cached data array.
                CSVChannel Channel = new CSVChannel(this, m_Reader.YHeaders[i], i);
                base.AddChannel(Channel);
            }
        }

        /// <summary>
        /// Data is already cached by the reader's constructor, so this ReadData call returns at
        /// once.
        /// </summary>
        protected override void InitData()
        {
            m_Reader.ReadData();
            DataSweep Sweep = new Perception.Recording.Loader.Base.DataSweep(m_Reader.XHeader.X0, m_Reader.XHeader.XStep, m_Reader.XHeader.SampleCount);
            // Negative X0 values put the trigger at zero, for example X0 -0.5 gives trigger 0.
            // Otherwise the trigger is at X0, so X0 2 gives trigger 2.
            if (m_Reader.XHeader.X0 < 0)
                Sweep.SetTriggerInfo(0, RecordingInterface.TriggerSourceInfo.tsImpactMode);
            else
                Sweep.SetTriggerInfo(m_Reader.XHeader.X0, RecordingInterface.TriggerSourceInfo.tsImpactMode);
            base.AddSweep(RecordingInterface.DataSourceSelect.dsPreview, Sweep);
        }

        /// <summary>
        /// The data is taken from the reader by channel ID and sample range; the sweep argument is
        /// not read here.
        /// </summary>
        public void Waveform(CSVChannel Channel, DataSweep Sweep, int FirstSample, int ResultCount, out object Data)
        {
            lock (m_MyLock)
            {
                Data = null;
                m_Reader.Waveform(Channel.ChannelID, FirstSample, ResultCount, out Data);
            }
        }
        public void Dispose()
        {
        }
    }
    
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CSVRecording : DataRecording
    {
        private DataGroup m_Group;
        public CSVRecording(string strFile)
            : base(strFile)
        {
            // For a missing file no group or recorder is created.
            if (System.IO.File.Exists(Filename) == false)
                return;
            m_Group = AddGroup("Group1");
            LoadCSVData(strFile);
        }

        private void LoadCSVData(string strFullFilename)
        {
            // Each recording gets a single recorder, added to the group only if it reports Valid.
            string cRecorderName = "Recorder1";
            CSVRecorder Recorder = new CSVRecorder(cRecorderName, strFullFilename, m_Group);
            if (Recorder.Valid)
            {
                Comment = Recorder.Comment;
                m_Group.AddRecorder(Recorder);
            }
            else
            {
                Recorder.Dispose();
            }
        }

        /// <summary>
        /// The file name without folder or extension is used as the title.
        /// </summary>
        public override string Title
        {
            get
            {
                return System.IO.Path.GetFileNameWithoutExtension(base.Filename);
            }
        }

    }
    /// <summary>
    /// Tells the framework whether a file can be loaded and builds a CSVRecording for it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class CSVRecordingLoader : DataRecordingLoader, RecordingInterface.IRecordingLoader
    {
        /// <summary>
        /// Returns 50 for a .csv file whose content is recognised, compared without regard to case,
        /// and 0 for anything else.
        /// </summary>
        public override int CanLoadRecording(string Name)
        {
            string strExtension = System.IO.Path.GetExtension(Name);
            if (string.IsNullOrEmpty(strExtension))
                return 0;

            if (string.Equals(strExtension, ".csv", StringComparison.CurrentCultureIgnoreCase))
            {
                if (IsPerceptionCSVFile(Name))
                    return 50;
            }
            return 0;
        }

        /// <summary>
        /// The first line decides: a "Recording title:" header is accepted at once, a numeric line
        /// leads to the stricter headerless check, and any other text is refused.
        /// </summary>
        private bool IsPerceptionCSVFile(string Name)
        {

            StreamReader hdlFile = new StreamReader(Name);

            string data = hdlFile.ReadLine();

            hdlFile.Close();
            hdlFile.Dispose();
            hdlFile = null;

            if (data == null)
                return false;
            if (data.StartsWith("Recording title:", StringComparison.CurrentCultureIgnoreCase))
                return true;
            if (IsNumericLine(data))
            {
                if (this.IsDataFileWithNoHeader(Name))
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Each of the first ten lines must be present, non-empty, numeric and contain a tab or a
        /// colon, so files shorter than ten lines are refused.
        /// </summary>
        internal bool IsDataFileWithNoHeader(string Name)
        {
            StreamReader hdlFile = new StreamReader(Name);
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    string data = hdlFile.ReadLine();
                    if (string.IsNullOrEmpty(data))
                        return false;
                    if (IsNumericLine(data) == false)
                        return false;
                    // Since IsNumericLine refuses ':', a line that reaches this test can pass only
                    // by containing a tab.
                    if (data.Contains("\t") == false && data.Contains(":") == false)
                        return false;
                }
            }
            finally
            {
                hdlFile.Close();
                hdlFile.Dispose();
                hdlFile = null;
            }

            return true;
        }

        /// <summary>
        /// Accepts only digits, sign, decimal and exponent characters, tab, ';' and line breaks:
        /// "0.001\t-1.5E-3" passes, while "Time;U" and lines with spaces fail. An empty string
        /// passes.
        /// </summary>
        internal static bool IsNumericLine(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '.' || str[i] == ',' || str[i] == '\t' || str[i] == '-' || str[i] == '+' || str[i] == ';' || str[i] == '\r' || str[i] == '\n'
                    || str[i] == 'E' || str[i] == 'e')
                    continue;
                if (str[i] < '0' || str[i] > '9')
                    return false;
            }

            return true;
        }

        public override string Description
        {
            get { return "CSV Recording files"; }
        }

        public override string Extension
        {
            get { return "CSV"; }
        }

        public override RecordingInterface.IRecording LoadRecording(string Name)
        {
            return new CSVRecording(Name);
        }

    }
}
