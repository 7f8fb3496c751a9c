/*
 * Reads delimited text sensor files one line at a time through a single StreamReader.
 * OpenSensorFile creates the reader, and ReadHeader rewinds it, reads the first line, picks the
 * field separator from that line and splits it. ReadNextLine then splits each following line with
 * that separator. Reading ends at end of file or at the first empty line. CloseSensorFile or
 * Dispose releases the reader.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Perception.SensorImporter
{
    public class CSVSensorImporter : ISensorImport, IDisposable
    {
        private string m_strFileName = "";
        /// <summary>
        /// Used by ReadNextLine; ReadHeader replaces it, so it stays ';' only if lines are read
        /// before the header.
        /// </summary>
        private char m_cSeparator = ';';
        private StreamReader m_StreamReader = null;

        private bool m_bDisposed = false;
        public string Name { get { return "CSV"; } }
        public string Filename { get { return m_strFileName; } }
        public string Description { get { return "Importing Sensor information from a CSV file"; } }
        public string[] DataSets { get { return null; } }
        public string DataSet { get { return string.Empty; } }
        public string DataSetName { get { return string.Empty; } }

        /// <summary>
        /// Scores how well this importer fits a file from its extension alone, ignoring case:
        /// "data.CSV" gives 25, while "data" or "data.xls" gives 0.
        /// </summary>
        public int CanLoadRecording(string Name)
        {
            int iLikeness = 0;
            string cExtension = System.IO.Path.GetExtension(Name);
            if (string.IsNullOrEmpty(cExtension))
                return iLikeness;

            if (string.Equals(cExtension, ".csv", StringComparison.CurrentCultureIgnoreCase))
                return 25;

            if (string.Equals(cExtension, ".txt", StringComparison.CurrentCultureIgnoreCase))
                return 25;

            if (string.Equals(cExtension, ".asc", StringComparison.CurrentCultureIgnoreCase))
                return 25;

            return iLikeness;
        }

        public string Extension { get { return "csv|asc|txt"; } }
        public string FileFilters { get { return Perception.SensorImporter.Properties.Resources.CSV_FILTER; } }
        public bool HasMultipleDataSets { get { return false; } }

        public bool ReadHeader(out string[] aHeader)
        {
            aHeader = null;

            if (m_StreamReader == null)
                return false;

            // The header must come from the first line even after data lines were read. Seeking
            // alone is not enough, because the reader has already buffered text past the stream
            // position.
            ResetReadPosition();

            string cHeader;
            if (ReadString(out cHeader) == false)
                return false;

            // The separator found here applies to every later ReadNextLine call.
            m_cSeparator = GetSeparator(cHeader);
            aHeader = cHeader.Split(m_cSeparator);

            return true;
        }

        public bool ReadNextLine(out object[] aData)
        {
            string cLine;
            if(ReadString(out cLine) == false)
            {
                aData = null;
                return false;
            }

            // The split does no quote handling, so a quoted field that contains the separator is
            // split apart. The string[] is handed out as object[], so storing a non-string into
            // aData throws ArrayTypeMismatchException.
            string[] aStr = cLine.Split(m_cSeparator);
            aData = aStr;

            return true;
        }

        public bool OpenSensorFile(string Filename, string aDataSet)
        {
            // The name is stored before validation, so Filename reports the requested path even
            // when opening fails.
            m_strFileName = Filename;

            if (string.IsNullOrEmpty(m_strFileName))
                return false;

            if (File.Exists(m_strFileName) == false)
                return false;

            try
            {
                m_StreamReader = new StreamReader(m_strFileName, Encoding.Default);
            }
            catch (Exception e)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return false;
            }

            return true;
        }

        public void CloseSensorFile()
        {
            CloseStreamReader();
        }


        /// <summary>
        /// Get the field separator, checking tab, semicolon, comma and space in that order
        /// </summary>
        /// <param name="cInput"></param>
        /// <returns></returns>
        private char GetSeparator(string cInput)
        {
            // Order sets priority: "Time;Speed,kmh" yields ';' and "a b" yields ' '. A header with
            // none of these falls back to tab, so each line becomes a single field.
            if (cInput.Contains('\t'))
                return '\t';
            if (cInput.Contains(';'))
                return ';';
            if (cInput.Contains(','))
                return ',';
            if (cInput.Contains(' '))
                return ' ';

            return '\t';
        }

        private void ResetReadPosition()
        {
            if (m_StreamReader != null)
            {
                m_StreamReader.DiscardBufferedData();
                m_StreamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Read next line, fails on an empty line
        /// </summary>
        /// <param name="cStr"></param>
        /// <returns></returns>
        private bool ReadString(out string cStr)
        {
            cStr = "";

            if (m_StreamReader == null)
                return false;


            string cLine = m_StreamReader.ReadLine();
            // ReadLine returns null at end of file. An empty line is treated the same way, so any
            // lines after a blank line are never read.
            if (string.IsNullOrEmpty(cLine))
                return false;

            try
            {
                cStr = cLine;
            }
            catch (Exception exc)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
                return false;
            }

            return true;
        }

        private void CloseStreamReader()
        {
            try
            {
                // Setting the field to null after disposing makes repeated closes harmless and
                // lets OpenSensorFile create a fresh reader.
                if (m_StreamReader != null)
                {
                    m_StreamReader.Close();
                    m_StreamReader.Dispose();
                    m_StreamReader = null;
                }
            }
            catch (Exception e)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes a second Dispose call do nothing.
            if (m_bDisposed == true)
                return;

            if (disposing)
            {
                CloseStreamReader();
            }

            m_bDisposed = true;
        }
    }
}
