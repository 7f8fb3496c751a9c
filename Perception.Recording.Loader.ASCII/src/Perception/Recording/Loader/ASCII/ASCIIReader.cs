/*
 * Loads an ASCII measurement export into memory. The constructor reads up to seven lines to tell
 * the layout, rewinds, and creates the header reader for that layout, handing it this reader. From
 * that reader's channel names, units, separator and start time it builds one YHeader and one
 * column index per channel. ReadData then skips the header lines and parses every remaining line
 * into one double array per channel, setting each channel's range as it goes. Waveform copies
 * slices of those arrays. An unknown layout, or a header without channel names, leaves no channels
 * and no data.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.Recording.Loader.ASCII
{
    /// <summary>
    /// Opens an ASCII export, detects its header layout, lets the matching header reader read the
    /// header and then loads all samples into memory, one column per channel.
    /// </summary>
    public class ASCIIReader : StreamReader
    {
        /// <summary>
        /// ReadData skips this many lines. The constructor sets it per layout; for the fixed layout
        /// it is known only after ReadHeader.
        /// </summary>
        private int m_NumberOfHeaderLines = 8;
        private ASCIIHeaderReaderBase m_ASCIIhdr = null;
        private List<YHeader> m_YHeaders = new List<YHeader>();
        /// <summary>
        /// Stays null until ReadData runs, which makes ReadData run only once.
        /// </summary>
        private List<double[]> m_Data = null;
        /// <summary>
        /// Index of channel j's field within a data line, parallel to m_YHeaders.
        /// </summary>
        private List<int> m_Columns = new List<int>();
        private int m_SampleCount;
        private string m_Filename = null;
        private ASCIIFiletype m_ASCIIFiletype;

        internal int NumberOfHeaderLines
        {
            get { return m_NumberOfHeaderLines; }
        }

        internal ASCIIHeaderReaderBase ASCIIhdr
        {
            get { return m_ASCIIhdr; }
        }

        internal List<YHeader> YHeaders
        {
            get { return m_YHeaders; }
        }

        internal int SampleCount
        {
            get { return m_SampleCount; }
        }

        internal ASCIIFiletype Filetype
        {
            get { return m_ASCIIFiletype; }
        }

        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        public ASCIIReader(string path)
            : base(path)
        {
            m_Filename = path;

            List<string> lines = new List<string>();
            string line;
            // Seven lines are enough for GetASCIIFiletype, which reads up to the seventh line for
            // the fixed layout.
            while (lines.Count < 7 && (line = ReadLine()) != null)
                lines.Add(line);
            m_ASCIIFiletype = GetASCIIFiletype(lines);
            // The StreamReader has buffered past these lines, so Rewind drops that buffer as well
            // as seeking; without it, the header reader would go on from the buffer.
            Rewind();

            switch (m_ASCIIFiletype)
            {
                case ASCIIFiletype.fiPerception:
                    m_NumberOfHeaderLines = 8;
                    m_ASCIIhdr = new ASCIIHeaderReaderPerception(this);
                    break;
                // A file without header reuses the program's own header reader with zero header
                // lines.
                case ASCIIFiletype.fiDataNoHeader:
                    m_NumberOfHeaderLines = 0;
                    m_ASCIIhdr = new ASCIIHeaderReaderPerception(this);
                    break;
                case ASCIIFiletype.fiCatman:
                    m_ASCIIhdr = new ASCIIHeaderReaderCatman(this);
                    break;
                case ASCIIFiletype.fiTDG:
                    // The TDG reader reads 4 header lines after "TDG Version"; otherwise the first
                    // line gives the layout: more than 5 reads 12 lines, else 5.
                    string first = lines[0].Trim();
                    int nLines;
                    // For example, a first line of "8" gives 12 header lines, and "3" or "5" gives
                    // 5.
                    if (first.StartsWith("TDG Version"))
                        m_NumberOfHeaderLines = 4;
                    else if (Int32.TryParse(first, out nLines) && nLines > 5)
                        m_NumberOfHeaderLines = 12;
                    else
                        m_NumberOfHeaderLines = 5;
                    m_ASCIIhdr = new ASCIIHeaderReaderTDG(this);
                    break;
            }
            // An unknown layout creates no header reader. The reader then has no channels, and
            // ASCIIRecorder stays not Valid.
            if (m_ASCIIhdr == null)
                return;

            m_ASCIIhdr.ReadHeader();
            if (m_ASCIIFiletype == ASCIIFiletype.fiCatman)
                m_NumberOfHeaderLines = m_ASCIIhdr.nNumberOfHeaderLines;

            // Without channel names, ReadData is not called here, so m_Data stays null and
            // Waveform returns no data.
            if (m_ASCIIhdr.aChannelNames == null)
                return;
            // Column 0 holds the time; the fixed layout maps channels past its unused columns.
            ASCIIHeaderReaderCatman catman = m_ASCIIhdr as ASCIIHeaderReaderCatman;
            // Units are indexed by column minus one. For example, a channel in column 3 takes
            // units[2], and a channel past the list gets an empty unit.
            string[] units = (m_ASCIIhdr.YUnits ?? string.Empty).Split(m_ASCIIhdr.cSeparator);
            for (int i = 0; i < m_ASCIIhdr.aChannelNames.Length; i++)
            {
                // GetIndex takes the one-based channel number. Otherwise channel 0 reads column 1,
                // channel 1 column 2, and so on.
                int nColumn = catman != null && catman.aUsedChannelIndexes != null ? catman.GetIndex(i + 1) : i + 1;
                m_Columns.Add(nColumn);
                YHeader yhdr = new YHeader();
                yhdr.Name = m_ASCIIhdr.aChannelNames[i];
                yhdr.YUnits = nColumn - 1 < units.Length ? units[nColumn - 1] : string.Empty;
                // Every channel gets the same start time, X0.
                yhdr.StartTime = m_ASCIIhdr.X0;
                m_YHeaders.Add(yhdr);
            }

            // Loading here makes each channel's Maximum and Minimum known before channels are
            // created.
            ReadData();
        }

        /// <summary>
        /// Tells the layout from the first lines: "TDG Version" or a lone integer starts a TDG file,
        /// two numeric lines a file without header, integer "key: value" lines 6 and 7 (separator
        /// code and sample count) the fixed layout, and five "key: value" lines the program's own.
        /// </summary>
        internal static ASCIIFiletype GetASCIIFiletype(List<string> lines)
        {
            // Fewer than two lines cannot be told apart.
            if (lines.Count < 2)
                return ASCIIFiletype.fiUnknown;
            string first = lines[0].Trim();
            int n;
            // This test comes before the numeric one, because a lone integer line would also pass
            // IsNumericLine.
            if (first.StartsWith("TDG Version") || Int32.TryParse(first, out n))
                return ASCIIFiletype.fiTDG;
            if (IsNumericLine(lines[0]) && IsNumericLine(lines[1]))
                return ASCIIFiletype.fiDataNoHeader;
            if (lines.Count < 7)
                return ASCIIFiletype.fiUnknown;
            // The sixth and seventh lines must each split by ':' into exactly two parts, the
            // second an integer. This test comes before the colon test below, which those lines
            // would also pass.
            if (IsIntegerKeyLine(lines[5]) && IsIntegerKeyLine(lines[6]))
                return ASCIIFiletype.fiCatman;
            for (int i = 0; i < 5; i++)
            {
                // A colon is needed at position 1 or later, so a line starting with ':' or having
                // none rejects the file.
                if (lines[i].IndexOf(':') < 1)
                    return ASCIIFiletype.fiUnknown;
            }
            return ASCIIFiletype.fiPerception;
        }

        /// <summary>
        /// Keeps the file open only while reading at most seven lines. Exceptions from opening it
        /// reach the caller.
        /// </summary>
        internal static ASCIIFiletype GetASCIIFiletype(string path)
        {
            List<string> lines = new List<string>();
            using (StreamReader reader = new StreamReader(path))
            {
                string line;
                while (lines.Count < 7 && (line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return GetASCIIFiletype(lines);
        }

        private static bool IsIntegerKeyLine(string line)
        {
            // A line with two colons, such as a clock time, splits into three parts and fails.
            string[] aWords = line.Split(':');
            int n;
            return aWords.Length == 2 && Int32.TryParse(aWords[1].Trim(), out n);
        }

        private static bool IsNumericLine(string line)
        {
            // A blank or whitespace-only line does not count as data.
            if (string.IsNullOrEmpty(line.Trim()))
                return false;
            foreach (char c in line)
            {
                if ((c >= '0' && c <= '9') || "+-.,;\t eE".IndexOf(c) >= 0)
                    continue;
                return false;
            }
            return true;
        }

        private void Rewind()
        {
            DiscardBufferedData();
            BaseStream.Seek(0, SeekOrigin.Begin);
        }

        /// <summary>
        /// Reads every line after the header once; blank lines before the first sample are
        /// skipped. A TDG file's Y scale factors multiply their channels.
        /// </summary>
        public void ReadData()
        {
            // The constructor loads the data, so a later call, as from ASCIIRecorder.InitData,
            // returns at once.
            if (m_Data != null)
                return;
            Rewind();
            for (int i = 0; i < m_NumberOfHeaderLines; i++)
                ReadLine();

            List<string> list = new List<string>();
            string cLine;
            while ((cLine = ReadLine()) != null)
            {
                // Only blank lines before the first sample are skipped. A later blank line counts
                // as a sample and gives NaN for channels in column 1 or beyond.
                if (list.Count == 0 && string.IsNullOrEmpty(cLine.Trim()))
                    continue;
                list.Add(cLine);
            }
            // SampleCount counts every kept line, including later blank ones.
            m_SampleCount = list.Count;

            // Scale factors are split by the same separator and indexed by channel, not by column.
            string[] aScale = string.IsNullOrEmpty(m_ASCIIhdr.YScaleFactors) ? new string[0] : m_ASCIIhdr.YScaleFactors.Split(m_ASCIIhdr.cSeparator);
            m_Data = new List<double[]>();
            for (int j = 0; j < m_YHeaders.Count; j++)
            {
                int nColumn = m_Columns[j];
                double dScale = 1;
                // A missing or unparsable factor gives 1. Factors are parsed with the current
                // culture.
                if (j < aScale.Length && !Double.TryParse(aScale[j], out dScale))
                    dScale = 1;
                double[] values = new double[list.Count];
                double dMax = double.MinValue;
                double dMin = double.MaxValue;
                for (int i = 0; i < list.Count; i++)
                {
                    values[i] = GetDoubleValue(list[i], nColumn) * dScale;
                    // NaN fails both comparisons and leaves the range unchanged. A channel with no
                    // numeric value keeps double.MinValue as Maximum and double.MaxValue as
                    // Minimum.
                    if (values[i] > dMax)
                        dMax = values[i];
                    if (values[i] < dMin)
                        dMin = values[i];
                }
                m_Data.Add(values);
                YHeader yhdr = m_YHeaders[j];
                yhdr.Maximum = dMax;
                yhdr.Minimum = dMin;
                // YHeader is a struct, so the changed copy must be stored back.
                m_YHeaders[j] = yhdr;
            }
        }

        private double GetDoubleValue(string cStr, int nIndex)
        {
            string[] aStr = cStr.Split(m_ASCIIhdr.cSeparator);
            // A line too short for the column, such as a blank one, gives NaN, as does an
            // unparsable field.
            if (nIndex >= aStr.Length)
                return double.NaN;
            double dVal;
            if (Double.TryParse(ASCIIHeaderReaderBase.CommaDotReplacement(aStr[nIndex]), out dVal))
                return dVal;
            return double.NaN;
        }

        /// <summary>
        /// FirstSample is one-based, and ResultCount is cut to what remains.
        /// </summary>
        public void Waveform(int nChannelID, int FirstSample, int ResultCount, out object Data)
        {
            Data = null;
            // Data stays null when nothing is loaded, the channel index is out of range, or
            // FirstSample is below 1.
            if (m_Data == null || nChannelID < 0 || nChannelID >= m_Data.Count || FirstSample < 1)
                return;
            // For example, with 100 samples, FirstSample 91 and ResultCount 20 are cut to 10.
            // FirstSample 101 gives 0 and an empty array; 102 gives -1 and null.
            if (ResultCount > m_SampleCount - FirstSample + 1)
                ResultCount = m_SampleCount - FirstSample + 1;
            if (ResultCount < 0)
                return;
            double[] ytargetArray = new double[ResultCount];
            Array.Copy(m_Data[nChannelID], FirstSample - 1, ytargetArray, 0, ResultCount);
            Data = ytargetArray;
        }
    }
}
