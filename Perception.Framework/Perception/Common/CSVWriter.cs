using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Perception.Common
{
    /// <summary>
    /// Writes comma-separated rows, one per call, straight to the file (appended, invariant
    /// culture, numbers in round-trip form). Fields holding a comma or quote are quoted.
    /// </summary>
    public class CSVWriter
    {
        private const string Separator = ",";
        private string _fileName;

        /// <summary>Starts the file; an existing one is emptied when clearFile is set, else appended to.</summary>
        public void Create(string fileName, bool clearFile)
        {
            _fileName = fileName;
            string directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            if (clearFile || !File.Exists(fileName))
                File.WriteAllText(fileName, string.Empty);
        }

        public void WriteValues(string[] values)
        {
            WriteLine(values.Select(Quote));
        }

        public void WriteValues(double[] values)
        {
            WriteLine(values.Select(value => value.ToString("R", CultureInfo.InvariantCulture)));
        }

        private void WriteLine(System.Collections.Generic.IEnumerable<string> fields)
        {
            if (_fileName == null)
                throw new InvalidOperationException("CSVWriter.Create was not called.");
            File.AppendAllText(_fileName, string.Join(Separator, fields) + Environment.NewLine);
        }

        private static string Quote(string field)
        {
            if (field == null)
                return string.Empty;
            if (field.IndexOf(',') < 0 && field.IndexOf('"') < 0)
                return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }
}
