/*
 * Reads sensor rows from an Excel workbook through OLE DB and hands them out one row at a time
 * behind the ISensorImport contract. OpenSensorFile lists the workbook's sheets, picks the
 * requested sheet or else the first one, and loads that whole sheet into an in-memory DataTable,
 * closing the connection before it returns. ReadHeader then yields the column captions, and
 * ReadNextLine walks the loaded rows, skipping blank ones. m_dt and nActiveLine are shared by
 * these methods, so OpenSensorFile must succeed before either read method returns data, and
 * CloseSensorFile or Dispose releases the table.
 */
using Microsoft.Win32;
using Perception.SensorImporter.Properties;
using Perception.Win32;
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace Perception.SensorImporter
{
    /// <summary>
    /// Sensor importer for Excel files.
    /// The Excel file is assumed to be in the format that our aplication exports to
    /// </summary>
    public class ExcelSensorImporter : ISensorImport, IDisposable
    {       
        #region CONST && MEMVAR            
        /// <summary>
        /// Holds the three fixed names from the constructor until a file is opened, then the
        /// workbook's real sheet names, or null if listing them failed.
        /// </summary>
        private string[] m_aSheets = null;
        private bool m_bDisposed = false;

        /// <summary>
        /// Holds the whole loaded sheet; null before a successful read and after CleanDataTable.
        /// </summary>
        private DataTable m_dt = null;
        private string m_strFileName = "";
        private string m_strSheet = "Sheet1";
        /// <summary>
        /// Index of the next row ReadNextLine will examine; reset to zero by OpenSensorFile and
        /// ReadHeader.
        /// </summary>
        private int nActiveLine = 0;
        #endregion
        /// constructor
        public ExcelSensorImporter()
        {
            // Gives DataSets a list to show before any workbook has been opened.
            m_aSheets = new string[3];
            m_aSheets[0] = "Sheet1";
            m_aSheets[1] = "Sheet2";
            m_aSheets[2] = "Sheet3";
        }

        #region ISensorImport Members

        public string Name
        {
            get { return ("Excel"); }
        }

        public string Filename
        {
            get { return (m_strFileName); }
        }

        public string Description
        {
            get { return ("Importing Sensor information from an Excel file"); }
        }

        public string Extension
        {
            get { return ("xlsx|xls"); }
        }

        public string FileFilters
        {
            get { return (Resources.EXCEL_FILTER); }
        }

        public bool HasMultipleDataSets
        {
            // Each worksheet counts as one data set, chosen by name in OpenSensorFile.
            get { return (true); }
        }

        public string[] DataSets
        {
            get { return (m_aSheets); }
        }

        public string DataSet
        {
            get { return (m_strSheet); }
        }

        public string DataSetName
        {
            get { return ("Sheet"); }
        }

        /// <param name="Sheetname">app sheet name</param>
        public bool OpenSensorFile(string Filename, string Sheetname)
        {
            // The fields are set before validation, so Filename and DataSet report the requested
            // values even when the open fails.
            m_strFileName = Filename;
            m_strSheet = Sheetname;
            nActiveLine = 0;

            if (String.IsNullOrEmpty(m_strFileName))
            {
                return (false);
            }
            if (!File.Exists(m_strFileName))
            {
                return (false);
            }

            // Returns null on any OLE DB error, which ends the open here.
            m_aSheets = GetExcelSheetNames(m_strFileName);
            if (m_aSheets == null)
            {
                return (false);
            }

            bool bFoundSheetName = false;
            for (int i = 0; i < m_aSheets.Length; i++)
            {
                // Matching ignores case under the current culture, so "sheet2" matches "Sheet2",
                // but m_strSheet keeps the caller's spelling for the query.
                if (String.Equals(m_aSheets[i], Sheetname, StringComparison.CurrentCultureIgnoreCase))
                {
                    m_strSheet = Sheetname;
                    bFoundSheetName = true;
                    break;
                }
            }
            if (!bFoundSheetName)
            {
                //defailt to the first sheet.  This is backwards compatability from when we stored fixed sheets
                m_strSheet = m_aSheets[0];
            }

            // Success now depends only on whether the chosen sheet could be loaded into m_dt.
            return (ReadExcelData(m_strFileName));
        }

        public bool ReadHeader(out string[] aHeader)
        {
            // Resetting the cursor means ReadNextLine restarts at the first data row after a
            // header read.
            nActiveLine = 0;
            aHeader = null;

            if (m_dt == null)
            {
                return (false);
            }

            if (m_dt.Columns == null)
            {
                return (false);
            }

            if (m_dt.Columns.Count < 1)
            {
                return (false);
            }
            System.Collections.Generic.List<string> cHeader = new System.Collections.Generic.List<string>();

            int n = m_dt.Columns.Count;

            for (int i = 0; i < n; i++)
            {
                DataColumn dr = m_dt.Columns[i];
                // Because the connection uses HDR=yes, the sheet's first row became the column
                // names, and Caption falls back to ColumnName when no caption is set.
                cHeader.Add(dr.Caption);
            }

            //trim trailing empty headers
            for (int i = (n-1); i >= 0; i--) 
            {
                // Only trailing blanks are removed: captions "A", "", "C", "", "" become "A", "",
                // "C". Rows from ReadNextLine keep their full column count, so they can be longer
                // than this header.
                if (!String.IsNullOrEmpty(cHeader[i]))
                {
                    break;
                }
                cHeader.RemoveAt(i);
            }


            aHeader = cHeader.ToArray();
            return (true);
        }

        public bool ReadNextLine(out object[] aData)
        {
            DataRow dr;
            int nLen;
            string str;
            // Repeats until a row has some non-empty content, so blank rows are skipped without
            // the caller seeing them.
            do
            {
                aData = null;

                if (m_dt == null)
                {
                    return (false);
                }

                if (m_dt.Columns == null)
                {
                    return (false);
                }

                if (m_dt.Columns.Count < 1)
                {
                    return (false);
                }

                if (m_dt.Rows == null)
                {
                    return (false);
                }

                if (m_dt.Rows.Count < 1)
                {
                    return (false);
                }

                // Past the last row the method returns false with aData left null.
                if (nActiveLine >= m_dt.Rows.Count)
                {
                    return (false);
                }

                // The cursor advances even for rows that are then skipped as blank.
                dr = m_dt.Rows[nActiveLine++];
                if (dr == null)
                {
                    return (false);
                }

                nLen = dr.ItemArray.Length;
                aData = new object[nLen];

                str = "";

                for (int i = 0; i < nLen; i++)
                {
                    // Empty cells come back as DBNull, which concatenates as an empty string: a
                    // row (DBNull, DBNull) gives "" and is skipped, while (DBNull, 5) gives "5"
                    // and is returned.
                    str += dr.ItemArray[i];
                    // Cells are passed through raw, so empty cells in a returned row stay
                    // DBNull.Value.
                    aData[i] = dr.ItemArray[i];
                }
            } while (String.IsNullOrEmpty(str));

            return (true);
        }

        public void CloseSensorFile()
        {
            CleanDataTable();
        }

        public int CanLoadRecording(string Name)
        {
            // Path.GetExtension includes the leading dot, so ".xls" and ".xlsx" score 25 and every
            // other extension, or none, scores 0.
            string strExt = Path.GetExtension(Name);
            if (String.IsNullOrEmpty(strExt))
            {
                return (0);
            }

            if (String.Equals(strExt, ".xls", StringComparison.CurrentCultureIgnoreCase))
            {
                return (25);
            }
            if (String.Equals(strExt, ".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                return (25);
            }
            return (0);
        }
        #endregion

        #region EXCEL
        /// <summary>
        /// Builds the OLE DB connection string for the given Excel file
        /// </summary>
        /// <param name="excelFile"></param>
        /// <returns></returns>
        private string GetConnectionString(string excelFile)
        {
            string connnectionString;
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.DataSource = excelFile;
            // .xlsx files use the ACE 12.0 provider with the "Excel 12.0 Xml" format; any other
            // name, including .xls, uses Jet 4.0 with "Excel 8.0".
            if (excelFile.Trim().EndsWith(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                builder.Provider = "Microsoft.ACE.OLEDB.12.0";
                // HDR=yes turns the first sheet row into column names, and IMEX=1 has the driver
                // read columns of mixed types as text.
                builder["Extended Properties"] = "Excel 12.0 Xml;HDR=yes;IMEX=1;FMT=Delimited;READONLY=TRUE";
            }
            else
            {
                builder.Provider = "Microsoft.Jet.OLEDB.4.0";
                builder["Extended Properties"] = "Excel 8.0;HDR=yes;IMEX=1;READONLY=TRUE";
            }
            // The builder escapes the Extended Properties value, which itself contains semicolons.
            connnectionString = builder.ConnectionString;

            return connnectionString;
        }

        private bool ReadExcelData(string excelFile)
        {
            // Clearing first means a failed read leaves m_dt null rather than holding the previous
            // sheet.
            CleanDataTable();
            OleDbConnection oleDBconn = null;
            try
            {
                // Configure connection string
                string connectionString = GetConnectionString(excelFile);
                // Create connection object by using the preceding connection string.
                oleDBconn = new OleDbConnection(connectionString);
                // Open connection with the database.
                oleDBconn.Open();

                // OLE DB addresses a worksheet as its name plus "$" in brackets: "Sheet1" becomes
                // SELECT * FROM [Sheet1$].
                OleDbDataAdapter odda = new OleDbDataAdapter(new OleDbCommand(string.Format("SELECT * FROM [{0}$]", m_strSheet)) { Connection = oleDBconn });

                DataSet dataSet = new DataSet();
                odda.Fill(dataSet);

                // Only a single result table is accepted; otherwise m_dt stays null and the method
                // returns false.
                if (dataSet.Tables.Count == 1)
                {
                    m_dt = dataSet.Tables[0];
                }
                if (m_dt == null)
                {
                    return (false);
                }
                return (true);
            }
            catch (Exception e)
            {
                // Any exception is passed to percLib32.PERC_ASSERT_FAILURE_EXCEPTION and then
                // turned into a false return.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return (false);
            }
            finally
            {
                //close and dispose the connection
                if (oleDBconn != null)
                {
                    // Fill copied the rows into the DataSet, so m_dt stays usable after the
                    // connection is closed here on every path.
                    oleDBconn.Close();
                    oleDBconn.Dispose();
                }
            }
        }

        private string[] GetExcelSheetNames(string excelFile)
        {
            OleDbConnection objConn = null;
            DataTable dt = null;
            try
            {
                string connectionString = GetConnectionString(excelFile);
                // Create connection object by using the preceding connection string.
                objConn = new OleDbConnection(connectionString);
                // Open connection with the database.
                objConn.Open();

                // The Tables schema holds one row per table the provider exposes, with its name in
                // TABLE_NAME.
                dt = objConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null);
                if (dt == null)
                {
                    return (null);
                }

                // Sized to the schema row count, so every schema row yields exactly one entry, in
                // schema order.
                string[] aSheetNames = new string[dt.Rows.Count];

                int nCount = 0;
                foreach (DataRow DBRow in dt.Rows)
                {
                    string strSheetName = DBRow["TABLE_NAME"].ToString();
                    strSheetName = strSheetName.Trim();
                    // The trailing quote is removed before the leading one and then the "$": "'My
                    // Data$'" becomes "'My Data$", then "My Data$", then "My Data"; names without
                    // a "$" pass through unchanged.
                    if (strSheetName.EndsWith("'"))
                    {
                        strSheetName = strSheetName.Substring(0, strSheetName.Length - 1);
                    }

                    if (strSheetName.StartsWith("'"))
                    {
                        strSheetName = strSheetName.Substring(1);
                    }
                    if (strSheetName.EndsWith("$"))
                    {
                        strSheetName = strSheetName.Substring(0, strSheetName.Length - 1);
                    }

                    aSheetNames[nCount] = strSheetName;
                    nCount++;
                }
                return (aSheetNames);
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return (null);
            }
            finally
            {
                //close and dispose the connection
                if (objConn != null)
                {
                    objConn.Close();
                    objConn.Dispose();
                }
                // The schema table is disposed only after its names have been copied into the
                // returned array.
                if (dt != null)
                {
                    dt.Dispose();
                }
            }
        }

        private void CleanDataTable()
        {
            if (m_dt != null)
            {
                try
                {
                    // After this, every read method returns false until another sheet is loaded.
                    m_dt.Clear();
                    m_dt.Dispose();
                    m_dt = null;
                }
                catch (Exception e)
                {
                    // Errors are reported and swallowed, so closing never throws to the caller.
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                }
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released the table.
            GC.SuppressFinalize(this);
        }

        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (m_bDisposed)
            {
                return;
            }

            // With disposing false only the flag is set, and the table is left alone.
            if (disposing)
            {
                CloseSensorFile();
            }

            m_bDisposed = true;
        }

        #endregion
    }
}
