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
            Information = 0,
            ALERT = 1,
            SEV_FATAL = 2,
            ASSERT_FAILURE = 3,
        }

        public enum PercLogCategory
        {
            plcInformation = 0,
            plcWarning = 1,
            plcError = 2,
        }

        public static void PERC_ASSERT_FAILURE_EXCEPTION(Exception ex)
        {
            Trace.TraceError(ex == null ? "Exception" : ex.ToString());
        }

        public static void PERC_ASSERT_FAILURE_MSG(string message)
        {
            Trace.TraceError(message);
        }

        public static void PERC_ASSERT(bool condition, string message)
        {
            PERC_ASSERT(condition, message, PercSeverity.ALERT);
        }

        public static void PERC_ASSERT(bool condition, string message, PercSeverity severity)
        {
            if (condition)
                return;
            if (severity == PercSeverity.Information)
                Trace.TraceInformation(message);
            else
                Trace.TraceError(message);
        }

        public static void PERC_ASSERT_ERROR(bool condition, string message, int callStackDepth)
        {
            if (!condition)
                Trace.TraceError(message);
        }

        public static void PERC_ASSERT_WARNING(bool condition, string message)
        {
            if (!condition)
                Trace.TraceWarning(message);
        }

        public static void PERC_ASSERT_INFO(bool condition, string message)
        {
            if (!condition)
                Trace.TraceInformation(message);
        }

        public static void PERC_LOG(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void PERC_LOG(string message, PercLogCategory category)
        {
            if (category == PercLogCategory.plcWarning)
                Trace.TraceWarning(message);
            else if (category == PercLogCategory.plcError)
                Trace.TraceError(message);
            else
                Trace.TraceInformation(message);
        }

        /// <summary>Adds a key/value to the metadata sent with diagnostics reports.</summary>
        public static void DiagnosticsAddMetaData(string key, string value)
        {
            lock (s_metaData)
                s_metaData[key] = value;
        }

        /// <summary>The metadata added for diagnostics reports.</summary>
        public static System.Collections.Generic.IDictionary<string, string> DiagnosticsMetaData
        {
            get { lock (s_metaData) return new System.Collections.Generic.Dictionary<string, string>(s_metaData); }
        }

        private static readonly System.Collections.Generic.Dictionary<string, string> s_metaData = new System.Collections.Generic.Dictionary<string, string>();
    }
}
