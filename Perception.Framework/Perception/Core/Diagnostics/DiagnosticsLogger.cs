/*
 * Routes failed assertions, warnings, information and exceptions to System.Diagnostics.Trace at
 * the matching level, and keeps a locked list of callback receivers.
 */
using System;
using System.Diagnostics;

namespace Perception.Core.Diagnostics
{
    /// <summary>
    /// The program's diagnostics log: assertions, warnings and exceptions go to the trace listeners.
    /// </summary>
    public static class DiagnosticsLogger
    {
        /// <summary>
        /// A failed assertion is logged as a trace error prefixed "Assert: "; nothing is thrown and
        /// execution continues.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Trace.TraceError("Assert: " + message);
        }

        /// <summary>
        /// Like Assert, but logged at warning level.
        /// </summary>
        public static void AssertWarning(bool condition, string message)
        {
            if (!condition)
                Trace.TraceWarning("Assert: " + message);
        }

        /// <summary>
        /// Register and Unregister lock this list, so receivers can be added and removed from any
        /// thread.
        /// </summary>
        private static readonly System.Collections.Generic.List<IDiagnosticsCallback> s_callbacks = new System.Collections.Generic.List<IDiagnosticsCallback>();

        /// <summary>Adds a receiver of the reports (e.g. the program's error callback).</summary>
        public static void Register(IDiagnosticsCallback callback)
        {
            // The Contains check keeps each receiver only once, so a repeated Register adds
            // nothing and a single Unregister removes it.
            lock (s_callbacks)
                if (!s_callbacks.Contains(callback))
                    s_callbacks.Add(callback);
        }

        public static void Unregister(IDiagnosticsCallback callback)
        {
            lock (s_callbacks)
                s_callbacks.Remove(callback);
        }

        public static void LogInfo(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void LogWarning(string message)
        {
            Trace.TraceWarning(message);
        }

        public static void ReportException(Exception ex)
        {
            // A null exception still yields the entry "Exception"; otherwise ToString gives the
            // type, message and stack trace.
            Trace.TraceError(ex == null ? "Exception" : ex.ToString());
        }
    }
}
