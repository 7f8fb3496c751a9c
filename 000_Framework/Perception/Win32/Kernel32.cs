using System;
using System.IO;
using System.Text;

namespace Perception.Win32
{
    /// <summary>
    /// Windows kernel functions the program uses, written in managed code so they behave alike
    /// on every platform.
    /// </summary>
    public static class Kernel32
    {
        /// <summary>
        /// Reads key in section of an INI file (names compared without regard to case) into
        /// returnedString, cut to size - 1 characters; the default when the key is missing.
        /// Returns the number of characters copied.
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedString, int size, string fileName)
        {
            string value = defaultValue ?? string.Empty;
            if (File.Exists(fileName))
            {
                string currentSection = null;
                foreach (string rawLine in File.ReadAllLines(fileName))
                {
                    string line = rawLine.Trim();
                    if (line.Length == 0 || line.StartsWith(";"))
                        continue;
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        currentSection = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }
                    int equals = line.IndexOf('=');
                    if (equals > 0 && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        value = line.Substring(equals + 1).Trim();
                        break;
                    }
                }
            }
            if (value.Length > size - 1)
                value = value.Substring(0, Math.Max(0, size - 1));
            returnedString.Clear();
            returnedString.Append(value);
            return value.Length;
        }
    }
}
