using System;
using System.IO;
using System.Runtime.InteropServices;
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

        /// <summary>The memory status of the machine (the fields the program reads).</summary>
        public struct MEMORYSTATUSEX
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

        /// <summary>
        /// Reads the memory status: from Windows, or elsewhere from /proc/meminfo (MemTotal, MemAvailable).
        /// Returns false when neither can be read (the fields stay 0).
        /// </summary>
        public static bool GetMemoryStatus(out MEMORYSTATUSEX status)
        {
            status = new MEMORYSTATUSEX();
            status.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return GlobalMemoryStatusEx(ref status);
            const string memInfo = "/proc/meminfo";
            if (!File.Exists(memInfo))
                return false;
            foreach (string line in File.ReadAllLines(memInfo))
            {
                string[] fields = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                ulong kiloBytes;
                if (fields.Length < 2 || !ulong.TryParse(fields[1], out kiloBytes))
                    continue;
                if (fields[0] == "MemTotal")
                    status.ullTotalPhys = kiloBytes * 1024;
                else if (fields[0] == "MemAvailable")
                    status.ullAvailPhys = kiloBytes * 1024;
            }
            if (status.ullTotalPhys > 0)
                status.dwMemoryLoad = (uint)(100 - status.ullAvailPhys * 100 / status.ullTotalPhys);
            return true;
        }
    }
}
