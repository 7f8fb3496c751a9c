using System.Diagnostics;

namespace Perception.Diagnostics
{
    /// <summary>Writes the detailed steps of loading a workbench to the trace.</summary>
    public static class DiagnosticLoadVwbProgress
    {
        public static void NotifyExtendedProgress(VwbProgressCategory category, string text)
        {
            Trace.WriteLine(category + ": " + text, "LoadVwb");
        }
    }
}
