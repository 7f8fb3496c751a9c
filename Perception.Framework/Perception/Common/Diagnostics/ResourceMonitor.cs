using System.Diagnostics;

namespace Perception.Common.Diagnostics
{
    /// <summary>Writes the process's memory and handle use to the trace when started.</summary>
    public static class ResourceMonitor
    {
        public static bool Started { get; private set; }

        public static void Start()
        {
            if (Started)
                return;
            Started = true;
            using (Process process = Process.GetCurrentProcess())
                Trace.WriteLine("Working set " + process.WorkingSet64 + " bytes, " + process.HandleCount + " handles", "Resources");
        }
    }
}
