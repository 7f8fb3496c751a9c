/*
 * Keeps a SQL Server Compact sensor database's schema in step with the columns the program
 * expects, and builds connection strings for such files. UpdateSchema lists the wanted columns of
 * the Groups and SenPara tables. CheckCustomTableColumns opens one connection and, table by table,
 * drops the primary key constraint, adds missing columns or reapplies type, nullability and
 * default to existing ones, and re-adds the constraint in a finally block.
 * MergeNonExistingColumnsInTable copies columns that exist only in a second database file's table
 * into the same table of the current file and reports each one. The ISqlHelper members forward to
 * private static methods that map an access mode to one of three connection-string formats.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Text;
using Perception.Win32;

namespace Perception.SensorManagement
{
    internal class SqlCEHelper : ISqlHelper
    {

        /// <summary>
        /// Connection-string formats. {0} takes the file path after GetProviderConnectionString has
        /// doubled its single quotes, and LCID=1033 fixes the database locale. The plain format
        /// sets no File Mode.
        /// </summary>
        private const string CONNECTIONSTRINGFORMAT_SQLCE = @"Data Source='{0}'; LCID=1033;";
        /// <summary>
        /// Same as the plain format, but the file is opened exclusively or in shared-read mode, as
        /// SqlConnectionAccess selects.
        /// </summary>
        private const string CONNECTIONSTRINGFORMAT_EXLCUSIVE = @"Data Source='{0}'; LCID=1033; File Mode = 'exclusive'";
        private const string CONNECTIONSTRINGFORMAT_SHAREDREAD = @"Data Source='{0}'; LCID=1033; File Mode = 'shared read'";

        /// <summary>
        /// Each entry pairs a column name with a SQL Compact type fragment. CheckCustomTableColumns
        /// either appends that fragment to ADD COLUMN for a missing column, or takes it apart for
        /// ALTER COLUMN on an existing one. A null or empty location makes the whole call do
        /// nothing.
        /// </summary>
        internal static void UpdateSchema(string databaseLocation)
        {
            List<CustomDataColumn> groupCustomColumns = new List<CustomDataColumn>();
            // For an existing GroupIndex the fragment is cut down to type and nullability. "BIGINT
            // NOT NULL IDENTITY (10,1)" gives notNull true. Removing " NOT NULL" leaves "BIGINT
            // IDENTITY (10,1)", and cutting before IDENTITY leaves "BIGINT". The result is ALTER
            // COLUMN GroupIndex BIGINT NOT NULL, with no default step. The identity seed 10, step
            // 1 applies only when the column is added.
            groupCustomColumns.Add(new CustomDataColumn("GroupIndex", "BIGINT NOT NULL IDENTITY (10,1)"));
            groupCustomColumns.Add(new CustomDataColumn("PositionIndex", "BIGINT"));
            groupCustomColumns.Add(new CustomDataColumn("ParentIndex", "BIGINT"));
            groupCustomColumns.Add(new CustomDataColumn("Name", "NVARCHAR(200)"));
            // Trace for an existing column: "BIT DEFAULT 1" becomes "BIT SET DEFAULT 1" and is
            // split at the first space into type "BIT" and def "SET DEFAULT 1". Three statements
            // follow: DROP DEFAULT, ALTER COLUMN Deletable BIT NULL, and ALTER COLUMN Deletable
            // SET DEFAULT 1.
            groupCustomColumns.Add(new CustomDataColumn("Deletable", "BIT DEFAULT 1"));
            groupCustomColumns.Add(new CustomDataColumn("Expanded", "BIT DEFAULT 1"));
            groupCustomColumns.Add(new CustomDataColumn("Locked", "BIT DEFAULT 0"));
            groupCustomColumns.Add(new CustomDataColumn("perc_NotActive", "BIT DEFAULT 0"));
            groupCustomColumns.Add(new CustomDataColumn("perc_Modified", "BIGINT"));

            List<CustomDataColumn> sensorCustomColumns = new List<CustomDataColumn>();
            sensorCustomColumns.Add(new CustomDataColumn("Description", "NVARCHAR(100)"));
            sensorCustomColumns.Add(new CustomDataColumn("GenericType", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Type", "NVARCHAR(50)"));
            sensorCustomColumns.Add(new CustomDataColumn("SensorType", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("ElectrUnit", "NVARCHAR(8)"));
            sensorCustomColumns.Add(new CustomDataColumn("EngUnit", "NVARCHAR(8)"));
            sensorCustomColumns.Add(new CustomDataColumn("GageFactor", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("BridgeFactor", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("SADPara", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Excitation", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("ScaleType", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("P1X", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("P1Y", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("P2X", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("P2Y", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("Range", "FLOAT"));
            // NTEXT columns, like the IMAGE column SensorImage, are only ever added. An existing
            // one is skipped by the type check in CheckCustomTableColumns.
            sensorCustomColumns.Add(new CustomDataColumn("ScaleData1", "NTEXT"));
            sensorCustomColumns.Add(new CustomDataColumn("ScaleData2", "NTEXT"));
            sensorCustomColumns.Add(new CustomDataColumn("ScaleData3", "NTEXT"));
            sensorCustomColumns.Add(new CustomDataColumn("ScaleData4", "NTEXT"));
            sensorCustomColumns.Add(new CustomDataColumn("ScaleData5", "NTEXT"));
            // For an existing TID, "NVARCHAR(32) NOT NULL" reduces to type "NVARCHAR(32)" with
            // notNull true and no default. It is reissued as NVARCHAR(32) NOT NULL.
            sensorCustomColumns.Add(new CustomDataColumn("TID", "NVARCHAR(32) NOT NULL"));
            sensorCustomColumns.Add(new CustomDataColumn("SNR", "NVARCHAR(50)"));
            sensorCustomColumns.Add(new CustomDataColumn("GroupIndex", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("PositionIndex", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Comment", "NVARCHAR(4000)"));
            sensorCustomColumns.Add(new CustomDataColumn("Store", "NVARCHAR(50)"));
            sensorCustomColumns.Add(new CustomDataColumn("CalDate", "DATETIME"));
            sensorCustomColumns.Add(new CustomDataColumn("CalExpiration", "DATETIME"));
            sensorCustomColumns.Add(new CustomDataColumn("Descriptor", "NVARCHAR(255)"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ID", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_FrameFormat", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ByteOrder", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ByteCount", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_RawValueFormat", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_SigType", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_StartBit", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_BitCount", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ScaleFac", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_Offset", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_MinVal", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_MaxVal", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_Unit", "NVARCHAR(50)"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ModeSig", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ModeByteOrder", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ModeMode", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ModeStartBit", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ModeBitCount", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("ExcitationFrequency", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("SSIClockFrequency", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("SSIResolution", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("SSICoding", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Supply", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("Resistance", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Wiring", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Manufacturer", "NVARCHAR(50)"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_MaxRepTime", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("ActiveSupplyVoltage", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("CounterIndexEnabled", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CounterIndexDivisor", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("ExpectedShuntValue", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("PulsesPerRound", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("GlitchFilter", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Polarity", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ActiveQueryEnabled", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ActiveQuery", "NVARCHAR(255)"));
            sensorCustomColumns.Add(new CustomDataColumn("CAN_ActiveQueryRate", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("MeasRangeMicroStrain", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("ActiveSupply", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("CalInitials", "NVARCHAR(8)"));
            sensorCustomColumns.Add(new CustomDataColumn("ChannelName", "NVARCHAR(100)"));
            sensorCustomColumns.Add(new CustomDataColumn("perc_NotActive", "BIT DEFAULT 0"));
            sensorCustomColumns.Add(new CustomDataColumn("IsUnique", "BIT DEFAULT 0"));
            sensorCustomColumns.Add(new CustomDataColumn("SensorImage", "IMAGE"));
            sensorCustomColumns.Add(new CustomDataColumn("perc_Modified", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("RangeMin", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("ExcitationType", "BIGINT"));
            sensorCustomColumns.Add(new CustomDataColumn("Probe_Factor", "FLOAT"));
            sensorCustomColumns.Add(new CustomDataColumn("Probe_Setting", "NVARCHAR(255)"));
            sensorCustomColumns.Add(new CustomDataColumn("NeedsAdaptation", "BIT DEFAULT 0"));
            sensorCustomColumns.Add(new CustomDataColumn("RMSRange", "BIT DEFAULT 0"));
            sensorCustomColumns.Add(new CustomDataColumn("Barcode", "NVARCHAR(255)"));

            // Both lists are handed over together so that one connection serves both tables.
            CheckCustomTableColumns(groupCustomColumns, sensorCustomColumns, databaseLocation);
        }

        /// <summary>
        /// Opens the file in SharedRead mode and runs the per-table check for Groups first, then
        /// SenPara, on that same connection.
        /// </summary>
        private static void CheckCustomTableColumns(List<CustomDataColumn> groupCustomColumns, List<CustomDataColumn> sensorCustomColumns,
                                                                                     string databaseLocation)
        {
            if (databaseLocation == null ||
                string.IsNullOrEmpty(databaseLocation))
            {
                return;
            }
            // The using block disposes the connection even when a table check throws.
            using (DbConnection dbcon = SqlCEHelper.CreateConnection(databaseLocation, SqlConnectionAccess.SharedRead))
            {
                // A connection returned by CreateConnection is not yet open, so it is opened here
                // before any command is issued.
                if (dbcon.State == ConnectionState.Closed)
                {
                    dbcon.Open();
                }
                CheckCustomTableColumns("Groups", groupCustomColumns, dbcon);
                CheckCustomTableColumns("SenPara", sensorCustomColumns, dbcon);
                dbcon.Close();
            }
        }

        /// <summary>
        /// Per-table routine. It returns at once for an empty table name, an empty column list or a
        /// null connection. The primary key is dropped before any column change and restored in the
        /// finally block with the saved constraint and column names.
        /// </summary>
        private static void CheckCustomTableColumns(string tableName, List<CustomDataColumn> columnNames, DbConnection sqlCon)
        {
            if (string.IsNullOrEmpty(tableName) ||
                columnNames.Count == 0 ||
                sqlCon == null)
            {
                return;
            }

            // Finds the table's primary key constraint and its column in INFORMATION_SCHEMA. Only
            // the first row is read, so one constraint name and one column name are kept.
            string sqlpk = String.Format("SELECT pk.CONSTRAINT_NAME, c.COLUMN_NAME FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS pk, INFORMATION_SCHEMA.KEY_COLUMN_USAGE c WHERE pk.TABLE_NAME = '{0}' and CONSTRAINT_TYPE = 'PRIMARY KEY' and c.TABLE_NAME = pk.TABLE_NAME and c.CONSTRAINT_NAME = pk.CONSTRAINT_NAME", tableName);
            String pkConstraintName = String.Empty;
            String pkColName = String.Empty;
            using (DbCommand sqlcmdpk = sqlCon.CreateCommand())
            {
                sqlcmdpk.CommandText = sqlpk;
                // Declared outside the try so the finally block can close a reader that was opened
                // before an exception.
                DbDataReader drpk = null;
                try
                {
                    drpk = sqlcmdpk.ExecuteReader();
                    // With no row, both names stay empty. The later drop and restore steps are
                    // then skipped.
                    if (drpk.Read())
                    {
                        pkConstraintName = drpk.GetString(0);
                        pkColName = drpk.GetString(1);
                    }
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }
                finally
                {
                    if (drpk != null)
                        drpk.Close();
                }
            }
            // The drop runs only when both the constraint name and its column were found. A
            // failure is handed to percLib32.PERC_ASSERT_FAILURE_EXCEPTION, and the column work
            // still starts.
            if (!String.IsNullOrEmpty(pkConstraintName) && !String.IsNullOrEmpty(pkColName))
            {
                sqlpk = String.Format("ALTER TABLE [{0}] DROP CONSTRAINT [{1}]", tableName, pkConstraintName);
                using (DbCommand sqlcmdpk = sqlCon.CreateCommand())
                {
                    sqlcmdpk.CommandText = sqlpk;
                    try
                    {
                        object res = sqlcmdpk.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            }

            // Fetches at most one row; only the column names of the filled DataTable are used. A
            // table with no rows still yields its columns through Fill.
            string sql = "SELECT TOP 1 * FROM " + tableName;
            DataTable table = new DataTable();
            DbDataAdapter da;
            // The connection is already open here, so the adapter uses it as is.
            da = new SqlCeDataAdapter(sql, (sqlCon as SqlCeConnection));
            da.Fill(table);

            try
            {
            // Columns are processed in list order, each with at most one ADD or up to three ALTER
            // statements.
            foreach (CustomDataColumn cDC in columnNames)
            {
                if (!table.Columns.Contains(cDC.ColumnName))
                {
                    // Example: "ALTER TABLE Groups ADD COLUMN Locked BIT DEFAULT 0". This command
                    // has no catch of its own, so a failure leaves the loop. The finally block
                    // still re-adds the primary key.
                    string commandString = "ALTER TABLE " + tableName + " ADD COLUMN " + cDC.ColumnName + " " + cDC.Constraints;
                    using (DbCommand cmd = sqlCon.CreateCommand())
                    {
                        cmd.CommandText = commandString;
                        object res = cmd.ExecuteScalar();
                    }
                }
                else
                {
                    // Existing NTEXT and IMAGE columns are left as they are. Every other existing
                    // column has its definition reapplied.
                    if (cDC.Constraints.Contains("NTEXT") == false &&
                        cDC.Constraints.Contains("IMAGE") == false)
                    {

                        string c = cDC.Constraints;

                        // Turning DEFAULT into SET DEFAULT makes everything after the type usable
                        // directly as an ALTER COLUMN clause. The matching is case-sensitive, so
                        // the fragments must use the uppercase spellings shown above.
                        c = c.Replace("DEFAULT", "SET DEFAULT");
                        // Nullability is recorded before the NULL text is removed, because the
                        // type and default are rebuilt without it.
                        bool notNull = c.Contains("NOT NULL");

                        c = c.Replace(" NOT NULL", String.Empty);
                        // This must come after the " NOT NULL" removal. Run first, it would turn
                        // "X NOT NULL" into "X NOT".
                        c = c.Replace(" NULL", String.Empty);
                        if (c.Contains("IDENTITY"))
                        {
                            // Cuts at the space before IDENTITY; the minus one drops that space,
                            // so "BIGINT IDENTITY (10,1)" gives "BIGINT".
                            c = c.Substring(0, c.IndexOf("IDENTITY") - 1);
                        }

                        // Splits at the first space only, into the type and the rest. A type such
                        // as "NVARCHAR(32)" contains no space, so it stays whole.
                        String[] values = c.Split(new char[] { ' ' }, 2);

                        String type = String.Empty;
                        if (values.Length > 0)
                        {
                            type = values[0];
                        }
                        String def = String.Empty;
                        if (values.Length > 1 && !String.IsNullOrEmpty(values[1]))
                        {
                            def = values[1].Trim();
                        }
                        // Each of the following statements has its own catch, so a failed step is
                        // handed to percLib32.PERC_ASSERT_FAILURE_EXCEPTION and the next step is
                        // still attempted.
                        if (!String.IsNullOrEmpty(type))
                        {
                            // The old default is removed first, so the type can change and the
                            // default from the list can be set fresh. If this fails, the type
                            // change still runs.
                            String commandString = "ALTER TABLE " + tableName + " ALTER COLUMN " + cDC.ColumnName + " DROP DEFAULT";
                            using (DbCommand cmd = sqlCon.CreateCommand())
                            {
                                cmd.CommandText = commandString;
                                try
                                {
                                    object res = cmd.ExecuteScalar();
                                }
                                catch (Exception ex)
                                {
                                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                                }
                            }

                            // Nullability is always stated: a fragment without NOT NULL makes the
                            // column explicitly NULL.
                            commandString = "ALTER TABLE " + tableName +
                                " ALTER COLUMN " + cDC.ColumnName + " " + type;
                            if (notNull) commandString += " NOT NULL";
                            else commandString += " NULL";

                            using (DbCommand cmd = sqlCon.CreateCommand())
                            {
                                cmd.CommandText = commandString;
                                try
                                {
                                    object res = cmd.ExecuteScalar();
                                }
                                catch (Exception ex)
                                {
                                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                                }
                            }

                            // def is non-empty only when the fragment had a DEFAULT, for example
                            // "SET DEFAULT 0" from "BIT DEFAULT 0".
                            if (!String.IsNullOrEmpty(def))
                            {
                                commandString = "ALTER TABLE " + tableName + " ALTER COLUMN " + cDC.ColumnName + " " + def;
                                using (DbCommand cmd = sqlCon.CreateCommand())
                                {
                                    cmd.CommandText = commandString;
                                    try
                                    {
                                        object res = cmd.ExecuteScalar();
                                    }
                                    catch (Exception ex)
                                    {
                                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            }
            finally
            {
            // Runs however the column loop ended, and only when a constraint was found earlier. It
            // rebuilds a single-column primary key under the saved name.
            if (!String.IsNullOrEmpty(pkConstraintName) && !String.IsNullOrEmpty(pkColName))
            {
                sqlpk = String.Format("ALTER TABLE [{0}] ADD CONSTRAINT [{1}] PRIMARY KEY ([{2}])", tableName,
                                                                                                                                                                            pkConstraintName, pkColName);
                using (DbCommand sqlcmdpk = sqlCon.CreateCommand())
                {
                    sqlcmdpk.CommandText = sqlpk;
                    try
                    {
                        object res = sqlcmdpk.ExecuteScalar();
                    }
                    catch (Exception ex)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                    }
                }
            }
            }

        }

        /// <summary>
        /// Reads the column names of tableName in the current file, then the same table's schema in
        /// the new file, including keys and auto-increment. For each column of the new table whose
        /// name is not in the current one, it adds a line to the returned list and, for mapped
        /// types, issues ADD COLUMN on the current file. Blank arguments give an empty list and
        /// touch no file.
        /// </summary>
        internal static List<String> MergeNonExistingColumnsInTable(string curDatabaseLocation, string newDatabaseLocation, string tableName)
        {
            if (String.IsNullOrWhiteSpace(curDatabaseLocation) ||
                String.IsNullOrWhiteSpace(newDatabaseLocation) ||
                String.IsNullOrWhiteSpace(tableName))
                return new List<string>();

            List<String> curColumns = new List<string>();
            List<String> retList = new List<string>();

            // Both files are opened with the plain connection string, with no File Mode.
            String connectionString1 = GetProviderConnectionString(curDatabaseLocation, SqlConnectionAccess.Standard);
            SqlCeConnection curConnection = new SqlCeConnection(connectionString1);

            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable curloc='{0}'==> NEW", curDatabaseLocation), percLib32.PercLogCategory.TEST);

            // The same one-row query is used on both files; only the column metadata matters.
            String sql = "SELECT TOP 1 * FROM " + tableName;
            DataTable table = new DataTable();
            SqlCeDataAdapter da = new SqlCeDataAdapter(sql, curConnection);
            // Fill opens and closes curConnection itself, so the connection is closed again
            // afterwards. This is why the command loop below checks its state before executing.
            da.Fill(table);
            foreach (DataColumn col in table.Columns)
            {
                curColumns.Add(col.ColumnName);
            }

            String connectionString = GetProviderConnectionString(newDatabaseLocation, SqlConnectionAccess.Standard);
            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable newloc='{0}'==> NEW", newDatabaseLocation), percLib32.PercLogCategory.TEST);

            SqlCeConnection newConnection = new SqlCeConnection(connectionString);
            DataTable newTable = new DataTable();

            SqlCeDataAdapter daNew = new SqlCeDataAdapter(sql, newConnection);
            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable ==> INTO ADAPTER"), percLib32.PercLogCategory.TEST);
            // AddWithKey loads key and AutoIncrement information along with the data. FillSchema
            // then adds schema details, which the col.AutoIncrement check and the MaxLength and
            // DefaultValue reads rely on.
            daNew.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            daNew.Fill(newTable);
            daNew.FillSchema(newTable, SchemaType.Mapped);

            foreach (DataColumn col in newTable.Columns)
            {
                if (!curColumns.Contains(col.ColumnName))
                {
                    retList.Add("Table '" + tableName + "': Added column '" + col.ColumnName + "'.");

                    string sqlCeDataType = "ALTER TABLE " + tableName + " ADD COLUMN " + col.ColumnName + " ";
                    // Auto-increment columns become IDENTITY with no seed or step: Int64 gives
                    // BIGINT IDENTITY, and any other type gives INT IDENTITY.
                    if (col.AutoIncrement)
                        sqlCeDataType += (col.DataType == typeof(Int64) ? "BIGINT" : "INT") + " IDENTITY";
                    else 
                    { 
                    // Maps the column's CLR type full name to a SQL Compact type. A default value
                    // is appended from its ToString text, without quoting.
                    switch (col.DataType.ToString())
                    {
                        case "System.Boolean":
                            // Boolean columns always get a default. An unset DefaultValue is
                            // DBNull, whose text is empty, so the clause becomes "BIT DEFAULT 0 ".
                            sqlCeDataType += "BIT DEFAULT ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                sqlCeDataType += "0 ";
                            else
                                sqlCeDataType += col.DefaultValue.ToString();
                            break;
                        case "System.Byte":
                            sqlCeDataType += "TINYINT ";
                            break;
                        case "System.Char":
                            sqlCeDataType += "NVARCHAR ";
                            // MaxLength -1 means no limit, and then no length is written.
                            // MaxLength 50 gives "NVARCHAR (50) ".
                            if (col.MaxLength != -1)
                                sqlCeDataType += "(" + col.MaxLength.ToString() + ") ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                break;
                            else
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        case "System.String":
                            sqlCeDataType += "NVARCHAR ";
                            if (col.MaxLength != -1)
                                sqlCeDataType += "(" + col.MaxLength.ToString() + ") ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                break;
                            else
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        case "System.Byte[]":
                            sqlCeDataType += "IMAGE ";
                            break;
                        // Decimal, Single and Double all map to FLOAT.
                        case "System.Decimal":
                        case "System.Single":
                        case "System.Double":
                            sqlCeDataType += "FLOAT ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                break;
                            else
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        case "System.Int16":
                        case "System.Int32":
                        case "System.Int64":
                            // Int16 and Int32 map to INT; only Int64 maps to BIGINT.
                            sqlCeDataType += col.DataType == typeof(Int64) ? "BIGINT " : "INT ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                break;
                            else
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        // All unsigned widths map to INT.
                        case "System.UInt16":
                        case "System.UInt32":
                        case "System.UInt64":
                            sqlCeDataType += "INT ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                break;
                            else
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        case "System.SByte":
                            sqlCeDataType += "INT ";
                            if (String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                break;
                            else
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        case "System.DateTime":
                            sqlCeDataType += "DATETIME ";
                            if (!String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        // TimeSpan columns are stored as DATETIME.
                        case "System.TimeSpan":
                            sqlCeDataType += "DATETIME ";
                            if (!String.IsNullOrWhiteSpace(col.DefaultValue.ToString()))
                                sqlCeDataType += "DEFAULT " + col.DefaultValue.ToString() + "";
                            break;
                        // Inside a switch, continue moves on to the next foreach column. A type
                        // not listed, such as Guid, gets no ALTER statement, though its line in
                        // the returned list has already been added.
                        default:
                            continue;
                    }
                    }
                    // Columns are added to the current file. Its connection is opened on the first
                    // column that needs it and stays open for the rest.
                    using (SqlCeCommand cmdSqlCE = new SqlCeCommand(sqlCeDataType, curConnection))
                    {
                        if (curConnection.State == ConnectionState.Closed)
                        {
                            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable ==> OPEN done"), percLib32.PercLogCategory.TEST);
                            curConnection.Open();
                            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable ==> OPEN done"), percLib32.PercLogCategory.TEST);
                        }
                        cmdSqlCE.ExecuteScalar();
                    }
                }
            }

            // Both connections are closed here. newConnection was only ever opened and closed by
            // Fill and FillSchema.
            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable ==> CLOSE"), percLib32.PercLogCategory.TEST);
            curConnection.Close();
            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable ==> CLOSE CUR done"), percLib32.PercLogCategory.TEST);
            newConnection.Close();
            percLib32.PERC_LOG(String.Format("[SensorDB] MergeNonExistingColumnsInTable ==> CLOSE NEW done"), percLib32.PercLogCategory.TEST);

            return retList;
        }

        #region ISqlHelper Members

        /// <summary>
        /// Single quotes are doubled because the path sits inside single quotes in the format. For
        /// example, C:\data\it's.sdf becomes Data Source='C:\data\it''s.sdf'. The default label
        /// shares the Standard branch, so any other enum value gets the plain format. A null file
        /// throws at Replace.
        /// </summary>
        private static string GetProviderConnectionString(string file, SqlConnectionAccess access)
        {
            file = file.Replace("'", "''");
            switch (access)
            {
                case SqlConnectionAccess.Exclusive:
                    return String.Format(CONNECTIONSTRINGFORMAT_EXLCUSIVE, file);
                case SqlConnectionAccess.SharedRead:
                    return String.Format(CONNECTIONSTRINGFORMAT_SHAREDREAD, file);
                default:
                case SqlConnectionAccess.Standard:
                    return String.Format(CONNECTIONSTRINGFORMAT_SQLCE, file);
            }
        }

        /// <summary>
        /// Returns an unopened connection; the caller opens it and owns its disposal.
        /// </summary>
        private static DbConnection CreateConnection(string file, SqlConnectionAccess access)
        {
            string connectionString = GetProviderConnectionString(file, access);
            return new SqlCeConnection(connectionString);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the private static method, so callers
        /// through ISqlHelper get the same connection strings.
        /// </summary>
        DbConnection ISqlHelper.CreateConnection(string file, SqlConnectionAccess access)
        {

            return CreateConnection(file, access);
        }

        /// <summary>
        /// Through the interface, the connection string is always built in SharedRead mode.
        /// </summary>
        string ISqlHelper.GetProviderConnectionString(string file)
        {
            return GetProviderConnectionString(file, SqlConnectionAccess.SharedRead);
        }

        /// <summary>
        /// Returns the provider invariant name for SQL Server Compact 4.0.
        /// </summary>
        string ISqlHelper.ProviderString
        {
            get { return "System.Data.SqlServerCe.4.0"; }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Immutable pairing of a column name with its type fragment. The fragment must keep the
        /// uppercase keywords and single spaces that CheckCustomTableColumns searches for and
        /// splits on.
        /// </summary>
        private class CustomDataColumn
        {
            private string m_sColumnName = string.Empty;
            private string m_sConstraints = string.Empty;

            public CustomDataColumn(string columnName, string constraints)
            {
                m_sColumnName = columnName;
                m_sConstraints = constraints;
            }

            public string ColumnName
            {
                get { return m_sColumnName; }
            }

            public string Constraints
            {
                get { return m_sConstraints; }
            }
        }

        #endregion
    }
}
