/*
 * Converts sensor-definition database files to newer formats by running external executables and
 * returns the path of the new file, which is created next to the source under a unique name.
 * AccessToSqlCompact handles .mdb and .sdb files through a converter exe. SqlCompactToSQLite
 * handles .sdf files by exporting them to a SQL script with ExportSqlCe40.exe and running that
 * script in sqlite3.exe. NeedsConversion decides by a substring of the lower-cased path.
 * SQLiteConverter chains the two steps, so an Access file is converted first and its result then
 * goes to SQLite, while SqlCompactConverter only delegates to AccessToSqlCompact.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Data.SqlServerCe;
using System.Data.SQLite;

namespace Perception.SensorManagement
{
    #region AccessToSqlCompact
    /// <summary> 
    /// Converts the Access Database to the SQL Compact Database.
    /// </summary>
    internal class AccessToSqlCompact : DatabaseConverter
    {
        /// <summary>
        /// Provider name passed to the converter process as its source-provider argument.
        /// </summary>
        string ACCESS_PROVIDER = "Microsoft.Jet.OLEDB.4.0";

        /// <summary>
        /// Conversion of the Microsoft Access MDB database to
        /// SQL Server Compact Database.
        /// </summary>
        /// <param name="sensorDefinitionLocation">
        /// The MDB Database source from which to convert
        /// </param>
        internal override string ConvertDatabase(string sensorDefinitionLocation)
        {
            // The target keeps the source folder and base name, takes the SQL Compact extension
            // and gets a " (n)" suffix if a file of that name already exists.
            string path = Path.GetDirectoryName(sensorDefinitionLocation);
            string name = Path.GetFileNameWithoutExtension(sensorDefinitionLocation);
            name = SetUniqueName(path, name, SELDAVIKSensorDatabase.SqlCeExtension);

            // Each argument is wrapped in double quotes so that paths containing spaces stay a
            // single argument.
            string sourceMdbConnection = "\"val=" + sensorDefinitionLocation + "\"";
            string targetSqlCeConnection = "\"val=" + Path.Combine(path, name) + "\"";
            string sourceMdbProvider = "\"val=" + ACCESS_PROVIDER + "\"";
            // The temp file is placed in the source file's folder and named from the current date
            // and time with spaces, colons and slashes removed, so its form follows the current
            // culture's date format. A source path without a backslash yields only that name.
            string tempFileRef = "\"val=" + sensorDefinitionLocation.Substring(0, sensorDefinitionLocation.LastIndexOf(@"\") + 1) + ((DateTime.Now.ToString() + ".txt").Replace(" ", string.Empty).Replace(":", string.Empty).Replace(@"/", string.Empty)) + "\"";
            string deleteTmpFile = "\"val=False\" ";
            string imageColumns = "\"val=null\" ";

            try
            {
                string assemblyLocation = Assembly.GetExecutingAssembly().Location;
                string assemblyPath = Path.GetDirectoryName(assemblyLocation);

                // verwende exe im gleichem Pfad wie assembly location
                string accessToSqlCompactConverterExePath = Path.Combine(assemblyPath, "PerceptionAccessToSqlCompactConverter.exe");
                // Looks beside this assembly first and then in its Converters subfolder; the
                // fallback path is not checked, so a missing exe makes Process.Start throw into
                // the catch below.
                if (!File.Exists(accessToSqlCompactConverterExePath))
                {
                    // im assemblyPath gibt es (noch[?]) keine passende exe; Unterverzeichnis "Converters" existiert noch
                    accessToSqlCompactConverterExePath = Path.Combine(assemblyPath, "Converters\\PerceptionAccessToSqlCompactConverter.exe");
                }

                //Start converter exe
                Process process = new Process();
                process.StartInfo.FileName = accessToSqlCompactConverterExePath;
                string arguments = $"{sourceMdbConnection} {targetSqlCeConnection} {sourceMdbProvider} {tempFileRef} {deleteTmpFile} {imageColumns}";
                process.StartInfo.Arguments = arguments;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                process.Start();
                // Blocks until the converter exits; the planned target path is then returned.
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                // Ende mit sinnvoller Fehlermeldung; Abbruch
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }

            return Path.Combine(path, name);
        }

        /// <summary>
        /// Substring test on the lower-cased path, so "Sensors.MDB" counts, as does any path
        /// containing ".sdb".
        /// </summary>
        internal override bool NeedsConversion(string sensorDefinitionLocation)
        {
            string filename = sensorDefinitionLocation.ToLowerInvariant();
            if (filename.Contains(".mdb") || filename.Contains(".sdb"))
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region DatabaseConverter

    internal abstract class DatabaseConverter
    {
        internal abstract string ConvertDatabase(string sensorDefinitionLocation);

        internal abstract bool NeedsConversion(string sensorDefinitionLocation);

        /// <summary>
        /// Returns only the file name, without the folder. If "db.sdf" exists it tries "db
        /// (1).sdf", "db (2).sdf" and so on until a name is free.
        /// </summary>
        internal string SetUniqueName(string path, string name, string extension)
        {
            int iteration = 0;
            string fullPath = Path.Combine(path, name + extension);

            while (true)
            {
                if (File.Exists(fullPath))
                {
                    iteration++;
                    fullPath = Path.Combine(path, name + " (" + iteration + ")" + extension);
                }
                else
                {
                    return Path.GetFileName(fullPath);
                }
            }

        }

        /// <summary>
        /// Arguments are joined with single spaces and not quoted, so callers quote paths
        /// themselves. Both output streams are read asynchronously into OnDataReceived, so the
        /// child does not stall on a full pipe while WaitForExit blocks, and the handlers are
        /// detached after exit.
        /// </summary>
        internal void RunCommand(string exe, params string[] args)
        {
            Process proc = new Process();
            ProcessStartInfo pi = new ProcessStartInfo(exe);
            StringBuilder arguments = new StringBuilder();

            pi.UseShellExecute = false;
            pi.WindowStyle = ProcessWindowStyle.Hidden;
            pi.RedirectStandardOutput = true;
            pi.RedirectStandardError = true;
            pi.CreateNoWindow = true;

            foreach (var arg in args)
            {
                arguments.Append(arg);
                arguments.Append(" ");
            }

            pi.Arguments = arguments.ToString().Trim();

            proc.OutputDataReceived += OnDataReceived;
            proc.ErrorDataReceived += OnDataReceived;

            proc.StartInfo = pi;
            proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();
            proc.WaitForExit();

            proc.OutputDataReceived -= OnDataReceived;
            proc.ErrorDataReceived -= OnDataReceived;
        }

        private void OnDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data marks the end of a stream; empty lines are dropped, and each remaining
            // line is written to Trace.
            if (string.IsNullOrEmpty(e.Data))
            {
                return;
            }

            string[] lines = e.Data.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            if (lines == null)
            {
                return;
            }

            foreach (var line in lines)
            {
                Trace.WriteLine(line);
            }
        }
    }
    #endregion

    #region SQLConverter

    /// <summary>
    /// Both members delegate to a new AccessToSqlCompact.
    /// </summary>
    internal class SqlCompactConverter : DatabaseConverter
    {
        #region Methods
        /// <summary>  
        /// Converting from Access to SqlCompact database.  
        /// </summary>
        /// <param name="sensorDefinitionLocation">The path to the Access database.</param>
        internal override string ConvertDatabase(string sensorDefinitionLocation)
        {
            DatabaseConverter converter = new AccessToSqlCompact();
            return converter.ConvertDatabase(sensorDefinitionLocation);
        }

        internal override bool NeedsConversion(string sensorDefinitionLocation)
        {
            AccessToSqlCompact converter = new AccessToSqlCompact();
            return converter.NeedsConversion(sensorDefinitionLocation);
        }
        #endregion
    }
    #endregion

    #region SqlCompactToSQLite

    internal class SqlCompactToSQLite : DatabaseConverter
    {
        internal override string ConvertDatabase(string sensorDefinitionLocation)
        {
            // The SQLite file is named like the source with the SQLite extension and made unique
            // in the same folder; the export script goes to a new temp file from
            // Path.GetTempFileName.
            string path = Path.GetDirectoryName(sensorDefinitionLocation);
            string name = Path.GetFileNameWithoutExtension(sensorDefinitionLocation);
            name = SetUniqueName(path, name, SELDAVIKSensorDatabase.SQLiteExtenstion);

            string sqliteDatabase = Path.Combine(path, name);
            var changedName = Path.ChangeExtension(sqliteDatabase, SELDAVIKSensorDatabase.SQLiteExtenstion);
            string sqlExportFile = Path.GetTempFileName();

            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            string assemblyPath = Path.GetDirectoryName(assemblyLocation);
            string exportSqlCeExe = Path.Combine(assemblyPath, "ExportSqlCe40.exe");

            string sqlLiteExe = Path.Combine(assemblyPath, "sqlite3.exe");

            // CombineSqlFiles runs between the two tools and merges any extra .tmp parts into the
            // single file that sqlite3 loads with .read.
            RunCommand(exportSqlCeExe, "\"Data Source=" + sensorDefinitionLocation + "\"", "\"" + sqlExportFile + "\"", "sqlite");
            CombineSqlFiles(sqlExportFile);
            RunCommand(sqlLiteExe, "\"" + sqliteDatabase + "\"", "\".read " + ForwardSlash(sqlExportFile) + "\"");

            return sqliteDatabase;
        }

        /// <summary>
        /// Example: "C:\Temp\tmp1A.tmp" becomes "C:/Temp/tmp1A.tmp" inside the .read command.
        /// </summary>
        private string ForwardSlash(string exportedFile)
        {
            return exportedFile.Replace("\\", "/");
        }

        /// <summary>
        /// Gathers every .tmp file in the temp folder whose name starts with the export file's base
        /// name, the export file included. If there is more than one, they are concatenated in
        /// Directory.GetFiles order, deleted and written back under the export file's name; a
        /// single match is left as it is.
        /// </summary>
        private void CombineSqlFiles(string exportedFile)
        {
            string path = Path.GetDirectoryName(exportedFile);
            string originalName = Path.GetFileNameWithoutExtension(exportedFile);

            var tmpFiles = Directory.GetFiles(path, originalName + "*.tmp");

            if (tmpFiles.Length > 1)
            {
                StringBuilder combinedFile = new StringBuilder();

                foreach (var file in tmpFiles)
                {
                    combinedFile.Append(File.ReadAllText(file));
                    File.Delete(file);
                }

                File.WriteAllText(exportedFile, combinedFile.ToString());
            }
        }

        /// <summary>
        /// True for any path containing ".sdf" in any letter case.
        /// </summary>
        internal override bool NeedsConversion(string sensorDefinitionLocation)
        {
            string filename = sensorDefinitionLocation.ToLowerInvariant();
            if (filename.Contains(".sdf"))
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region SQLiteConverter

    internal class SQLiteConverter : DatabaseConverter
    {
        /// <summary>
        /// Convert current access or SqlCompact db to SqLite db
        /// If current db is access -> first convert to SqlCompact, second convert to SQLite
        /// Otherwise -> convert db to Sqlite
        /// Return new converted database file path.
        /// </summary>
        /// <param name="sensorDefinitionLocation"></param>
        /// <returns></returns>
        internal override string ConvertDatabase(string sensorDefinitionLocation)
        {
            DatabaseConverter converter = new AccessToSqlCompact();
            if (converter.NeedsConversion(sensorDefinitionLocation))
            {
                sensorDefinitionLocation = converter.ConvertDatabase(sensorDefinitionLocation);
            }

            converter = new SqlCompactToSQLite();
            if (converter.NeedsConversion(sensorDefinitionLocation))
            {
                sensorDefinitionLocation = converter.ConvertDatabase(sensorDefinitionLocation);
            }

            return sensorDefinitionLocation;
        }

        /// <summary>
        /// True if either step of ConvertDatabase would run.
        /// </summary>
        internal override bool NeedsConversion(string sensorDefinitionLocation)
        {
            DatabaseConverter converter = new AccessToSqlCompact();
            if (converter.NeedsConversion(sensorDefinitionLocation))
            {
                return true;
            }

            converter = new SqlCompactToSQLite();
            if (converter.NeedsConversion(sensorDefinitionLocation))
            {
                return true;
            }
            return false;
        }
    }

    #endregion
}
