using System;
using System.Diagnostics;

namespace Perception.Win32
{
    /// <summary>
    /// The program's logging and assertion entry points; reports go to the trace listeners.
    /// </summary>
    public static class percLib32
    {
        public enum PercSeverity
        {
            ASSERT_WARNING = 0,
            ASSERT_FAILURE = 1,
        }

        public static void PERC_ASSERT(bool condition, string message, PercSeverity severity)
        {
            if (!condition)
                Trace.TraceError(severity + ": " + message);
        }

        public static void PERC_ASSERT_FAILURE_MSG(string message)
        {
            Trace.TraceError(message);
        }

        public static void PERC_ASSERT_FAILURE_EXCEPTION(Exception ex)
        {
            Trace.TraceError(ex == null ? "Exception" : ex.ToString());
        }
    }
}
