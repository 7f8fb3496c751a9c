#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// The debug settings.
    /// </summary>
    public static class DebugSettings
    {
        /// <summary>
        /// Gets trace level. By convention existence of the Trace directory means trace to be enabled; existence of Trace_verbose directory means tracing to be enabled with verbose messages.
        /// </summary>
        /// <returns>
        /// Tracing level: 0 - none, 1 - general tracing, 2 - verbose tracing. 
        /// </returns>
        private static int GetTraceLevel()
        {
            // Returns 0 when no assembly is available. Otherwise the folders are looked up beside
            // the assembly file.
            var currentAssembly = Assembly.GetExecutingAssembly();
            if (currentAssembly == null)
            {
                return 0;
            }

            // The "Trace" folder is checked first, so when both folders exist the level is 1 and
            // verbose tracing stays off. Only "Trace_verbose" on its own gives level 2.
            var tracePath = Path.Combine(Path.GetDirectoryName(currentAssembly.Location), "Trace");
            if (Directory.Exists(tracePath))
            {
                return 1;
            }

            tracePath = Path.Combine(Path.GetDirectoryName(currentAssembly.Location), "Trace_verbose");
            if (Directory.Exists(tracePath))
            {
                return 2;
            }

            return 0;
        }

        /// <summary>
        /// Cached value that indicates if trace messages are enabled.
        /// </summary>
        private static bool? isTraceEnabledCached;

        /// <summary>
        /// Cached value that indicates if verbose trace messages are enabled.
        /// </summary>
        private static bool? isVerboseTraceEnabledCached;

        /// <summary>
        /// Provides way to invalidate cached data
        /// </summary>
        internal static void UpdateCache()
        {
            // Both caches are reset together, so the next read of either cached property checks
            // the folders on disk again.
            isTraceEnabledCached = null;
            isVerboseTraceEnabledCached = null;
        }

        /// <summary>
        /// Gets a value indicating whether is trace enabled.
        /// </summary>
        public static bool IsTraceEnabled
        {
            get
            {
                // This looks at the disk on every read, unlike IsTraceEnabledCached.
                return GetTraceLevel() > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is trace enabled.
        /// </summary>
        public static bool IsTraceEnabledCached
        {
            get
            {
                // The folder lookup runs once, and the result is kept until UpdateCache clears it.
                // Creating or deleting a Trace folder while the program runs has no effect until
                // then.
                if (!isTraceEnabledCached.HasValue)
                {
                    isTraceEnabledCached = GetTraceLevel() > 0;
                }

                return isTraceEnabledCached.Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is verbose trace enabled.
        /// </summary>
        public static bool IsVerboseTraceEnabledCached
        {
            get
            {
                if (!isVerboseTraceEnabledCached.HasValue)
                {
                    // Verbose needs level 2, which only the "Trace_verbose" folder gives. That
                    // folder alone does not turn on the general Trace or TraceTime output, because
                    // those need a level above 0 through the other cache.
                    isVerboseTraceEnabledCached = GetTraceLevel() > 1;
                }

                return isVerboseTraceEnabledCached.Value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether LastIsDebugTraceVisible.
        /// </summary>
        internal static bool LastIsDebugTraceVisible { get; set; }

        /// <summary>
        /// The trace time.
        /// </summary>
        /// <param name="s">
        /// The string.
        /// </param>
        internal static void TraceTime(string s)
        {
            if (IsTraceEnabledCached)
            {
                var now = DateTime.Now;
                // Only seconds and milliseconds are printed, so the stamp repeats every minute.
                // For example, 12.345 s past the minute is written as "12:345: message".
                System.Diagnostics.Trace.WriteLine(string.Format("{0:00}:{1:000}: {2}", now.Second, now.Millisecond, s));
            }
        }

        /// <summary>
        /// Writes message to Trace ouput if tracing is enabled by presence of "Trace" directory next to Client assembly. This is used for tracing Client calls to Platform.Client to find problems in integration.
        /// </summary>
        /// <param name="s">
        /// Message to be written to Trace
        /// </param>
        internal static void Trace(string s)
        {
            if (IsTraceEnabledCached)
            {
                System.Diagnostics.Trace.WriteLine(s);
            }
        }

        /// <summary>
        /// Writes message to Trace ouput with verbose flag if tracing is enabled by presence of "Trace_verbose" directory next to Client assembly. This is used for tracing Client calls to Platform.Client to find problems in integration.
        /// </summary>
        /// <param name="s">
        /// Verbose message to be written to Trace
        /// </param>
        internal static void TraceVerbose(string s)
        {
            if (IsVerboseTraceEnabledCached)
            {
                System.Diagnostics.Trace.WriteLine(s);
            }
        }

        /// <summary>
        /// Writes warning message to Trace ouput with verbose flag if tracing is enabled by presence of "Trace_verbose" directory next to Client assembly. This is used for tracing Client calls to Platform.Client to find problems in integration.
        /// </summary>
        /// <param name="s">
        /// Warning message to be written to Trace
        /// </param>
        internal static void TraceWarning(string s)
        {
            if (IsVerboseTraceEnabledCached)
            {
                System.Diagnostics.Trace.WriteLine("Warning: " + s);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is gui thread.
        /// </summary>
        public static bool IsGuiThread
        {
            get
            {
                // The thread that starts the process has managed id 1. This holds only when the UI
                // runs on that startup thread.
                return Thread.CurrentThread.ManagedThreadId == 1;
            }
        }

        /// <summary>
        /// Asserts for GUI thread. Throws an assert if not on the GUI thread
        /// </summary>
        public static void AssertGuiThread()
        {
            // Trace.Assert reports only when this is false. What happens next depends on the
            // configured trace listeners.
            System.Diagnostics.Trace.Assert(IsGuiThread);
        }

        /// <summary>
        /// For debugging purposes, this methods supports dumping 
        /// the value of a graph data object into a .txt file.
        /// The path of the .txt file is the sub-dir: "Trace_verbose" of the 
        /// client's xap/bin folder as it would be installed in the users
        /// file system. The directory must exist for the file to be written.
        /// </summary>
        /// <param name="data">The graph data to dump.</param>
        internal static void WriteDumpData(IGraphData data)
        {
            if (data == null)
            {
                return;
            }

            // The values are formatted before the folder check, so the work is done even when
            // nothing ends up being written.
            var ls = new List<string>();
            float[] fltVals = data.GetValues();
            foreach (float flt in fltVals)
            {
                // The invariant culture gives a '.' decimal separator on every machine, so
                // ReadDumpData can parse the file back.
                ls.Add(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", flt));
            }

            // The dump goes into the same "Trace_verbose" folder that turns on verbose tracing. No
            // folder is created, so the dump needs that folder to exist already.
            var currentAssembly = Assembly.GetExecutingAssembly();
            if (currentAssembly == null)
            {
                return;
            }

            var tracePath = Path.Combine(Path.GetDirectoryName(currentAssembly.Location), "Trace_verbose");
            if (!Directory.Exists(tracePath))
            {
                return;
            }

            // This overwrites any earlier DumpData.txt. An empty value array gives an empty file,
            // and ReadDumpData then returns null for it.
            File.WriteAllLines(Path.Combine(tracePath, "DumpData.txt"), ls);
        }

        /// <summary>
        /// For debugging purposes, this method will try to
        /// create a GraphData object from a .txt file
        /// stored in the xap/bin/Trace_verbose folder.  The file
        /// name must be DumpData.txt.
        /// </summary>
        /// <returns>
        /// Returns a GraphData object, or null if 
        /// the file is not found.
        /// </returns>
        internal static IGraphData ReadDumpData()
        {
            var currentAssembly = Assembly.GetExecutingAssembly();
            if (currentAssembly == null)
            {
                return null;
            }

            var tracePath = Path.Combine(Path.GetDirectoryName(currentAssembly.Location), "Trace_verbose");
            if (!Directory.Exists(tracePath))
            {
                return null;
            }

            IEnumerable<string> lines = null;
            try
            {
                // Only a missing file is turned into null. Other I/O errors, such as access
                // denied, reach the caller.
                lines = File.ReadAllLines(Path.Combine(tracePath, "DumpData.txt"));
            }
            catch (FileNotFoundException)
            {
                return null;
            }

            if (lines == null)
            {
                return null;
            }

            // An empty file gives null instead of an empty graph.
            if (!lines.Any())
            {
                return null;
            }

            var ls = new List<float>();
            foreach (var entry in lines)
            {
                var val = Single.NaN;
                // Lines that do not parse are skipped without notice, so the result can have fewer
                // values than the file has lines. If no line parses, Create gets an empty array.
                if (Single.TryParse(entry, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                {
                    ls.Add(val);
                }
            }

            return GraphDataFactory.Create(ls.ToArray());
        }

        /// <summary>
        /// Mapping of object instance. Noop in release builds
        /// </summary>
        internal static void InstanceMap(UInt64 instance, int dir) { }

        /// <summary>
        /// Are we doing mapping. Noop in release builds
        /// </summary>
        internal static Boolean IsInstanceMapping
        {
            get { return false; }
        }

        /// <summary>
        /// Enable mapping. Noop in release builds
        /// </summary>
        internal static void BeginInstanceMap() { }

        /// <summary>
        /// Disable mapping. Noop in release builds
        /// </summary>
        internal static void EndInstanceMap() { }

        /// <summary>
        /// Noop in release builds
        /// </summary>
        internal static Boolean IsDebugBuild { get { return false; } }
    }
}
