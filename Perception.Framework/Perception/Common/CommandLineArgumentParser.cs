using System;
using System.Linq;

namespace Perception.Common
{
    /// <summary>
    /// Switches given on the program's command line.
    /// </summary>
    public static class CommandLineArgumentParser
    {
        /// <summary>
        /// "/QxUseTraceLog": the QuantumX device API writes its trace log.
        /// </summary>
        public static bool QxUseTraceLog
        {
            get { return HasSwitch("QxUseTraceLog"); }
        }

        private static bool HasSwitch(string name)
        {
            return Environment.GetCommandLineArgs().Any(arg =>
                string.Equals(arg.TrimStart('/', '-'), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
