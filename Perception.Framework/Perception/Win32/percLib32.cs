/*
 * Routes the program's assertions and log lines to System.Diagnostics.Trace as error, warning or
 * information entries, and keeps two lock-guarded process-wide tables. An assertion method does
 * nothing when its condition is true. Otherwise it writes the message, some forms with an "Assert"
 * prefix and the severity, or with the calling method appended. Log calls pick the trace level
 * from the category flags. One table collects diagnostics metadata and hands it out as a copy; the
 * other records per-unit engineering-format flags, which IsEngineeringFormatAllowed reads back.
 */
using System;
using System.Diagnostics;

namespace Perception.Win32
{
    /// <summary>
    /// The program's logging and assertion entry points; reports go to the trace listeners.
    /// </summary>
    public static class percLib32
    {
        /// <summary>
        /// Where a log line goes and how it is ranked; values combine.
        /// </summary>
        [Flags]
        public enum PercLogCategory
        {
            plcInformation = 0x01,
            StatusUpdates = 0x02,
            TEST = 0x04,
            PERCLOG_LEV1 = 0x08,
            plcWarning = 0x10,
            /// <summary>
            /// The aliases here and below share the bit of the member they name, so they are
            /// interchangeable in any test.
            /// </summary>
            PERC_LOG_CATEGORY_WARNING = plcWarning,
            Error = 0x20,
            ERROR = Error,
            plcError = Error,
            CONSOLE = 0x40,
            LOGFILE = 0x80
        }

        /// <summary>
        /// How serious a failed assertion is.
        /// </summary>
        public enum PercSeverity
        {
            /// <summary>
            /// Declaration order matters: PERC_ASSERT logs only Information and PERC_SEV_NORM as
            /// information, and every later member as an error.
            /// </summary>
            Information,
            PERC_SEV_NORM,
            SEVERITY_CALLER_ERROR,
            SEVERITY_ERROR,
            ASSERT_FAILURE,
            ALERT,
            stop,
            SEV_FATAL,
            PERC_ASSERT_FATAL,
            eMsgWarn,
            eBadCoding
        }

        public static void PERC_ASSERT_FAILURE_EXCEPTION(Exception ex)
        {
            // A null exception is still reported, as the bare word Exception.
            Trace.TraceError(ex == null ? "Exception" : ex.ToString());
        }

        public static void PERC_ASSERT_FAILURE_MSG(string message)
        {
            Trace.TraceError(message);
        }

        public static void PERC_ASSERT_FAILURE(string message)
        {
            Trace.TraceError(message);
        }

        public static void PERC_ASSERT(bool condition, string message)
        {
            PERC_ASSERT(condition, message, PercSeverity.ASSERT_FAILURE);
        }

        public static void PERC_ASSERT(bool condition, string message, PercSeverity severity)
        {
            if (condition)
                return;
            // For example, a failed check with SEVERITY_ERROR and "no data" gives "Assert
            // (SEVERITY_ERROR): no data".
            string line = "Assert (" + severity + "): " + message;
            if (severity <= PercSeverity.PERC_SEV_NORM)
                Trace.TraceInformation(line);
            else
                Trace.TraceError(line);
        }

        public static void PERC_ASSERT_ERROR(bool condition, string message)
        {
            if (!condition)
                Trace.TraceError("Assert: " + message);
        }

        /// <summary>
        /// skipFrames: how many calls up the stack the reported caller sits.
        /// </summary>
        public static void PERC_ASSERT_ERROR(bool condition, string message, int skipFrames)
        {
            // Frame 0 is this method itself, so skipFrames 1 names the direct caller and 2 that
            // caller's caller; the frame is built only when the assertion fails.
            if (!condition)
                Trace.TraceError("Assert: " + message + " [" + new StackFrame(skipFrames).GetMethod() + "]");
        }

        public static void PERC_ASSERT_WARNING(bool condition, string message)
        {
            if (!condition)
                Trace.TraceWarning(message);
        }

        public static void PERC_ASSERT_INFO(bool condition, string message)
        {
            if (!condition)
                Trace.TraceInformation("Assert: " + message);
        }

        public static void PERC_LOG(string message)
        {
            PERC_LOG(message, PercLogCategory.plcInformation);
        }

        public static void PERC_LOG(string message, PercLogCategory category)
        {
            // Error is tested before plcWarning, so Error | plcWarning logs as an error; a value
            // with neither bit, such as CONSOLE or StatusUpdates, logs as information.
            if ((category & PercLogCategory.Error) != 0)
                Trace.TraceError(message);
            else if ((category & PercLogCategory.plcWarning) != 0)
                Trace.TraceWarning(message);
            else
                Trace.TraceInformation(message);
        }

        public static void PERC_LOG(string title, string message, PercLogCategory category)
        {
            PERC_LOG(title + ": " + message, category);
        }

        /// <summary>Adds a key/value to the metadata sent with diagnostics reports.</summary>
        public static void DiagnosticsAddMetaData(string key, string value)
        {
            // Adding a key that already exists replaces its value.
            lock (s_metaData)
                s_metaData[key] = value;
        }

        /// <summary>The metadata added for diagnostics reports.</summary>
        public static System.Collections.Generic.IDictionary<string, string> DiagnosticsMetaData
        {
            // Returns a snapshot copy, so callers can enumerate it without holding the lock, and
            // later additions do not show in it.
            get { lock (s_metaData) return new System.Collections.Generic.Dictionary<string, string>(s_metaData); }
        }

        private static readonly System.Collections.Generic.Dictionary<string, int> s_engineeringFormat = new System.Collections.Generic.Dictionary<string, int>();

        /// <summary>Tells the native number formatting whether a unit may be shown in engineering format (flag 0: not).</summary>
        public static void nicConvertDisallowEngineeringFormatW(string units, int engineeringAllowedFlag)
        {
            lock (s_engineeringFormat)
                s_engineeringFormat[units ?? string.Empty] = engineeringAllowedFlag;
        }

        /// <summary>Whether values of the unit may be shown in engineering format.</summary>
        public static bool IsEngineeringFormatAllowed(string units)
        {
            lock (s_engineeringFormat)
            {
                int flag;
                // A unit never registered counts as allowed; only a stored 0 forbids it. After
                // ("V", 0), "V" gives false, while ("A", 5) and unknown units give true.
                return !s_engineeringFormat.TryGetValue(units ?? string.Empty, out flag) || flag != 0;
            }
        }

        private static readonly System.Collections.Generic.Dictionary<string, string> s_metaData = new System.Collections.Generic.Dictionary<string, string>();
    }
}
