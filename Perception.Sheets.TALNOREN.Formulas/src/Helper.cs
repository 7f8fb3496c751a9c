using System.IO;
using TimeView;

namespace Perception.Sheets.TALNOREN.Formulas
{
    /// <summary>Display and file helpers of the TALNOREN sheet.</summary>
    internal static class Helper
    {
        /// <summary>Adds the signal as a trace of the pane; null for no signal.</summary>
        internal static DTrace AddTraceToPane(DPane pane, string signalName, bool showZeroLine)
        {
            if (pane == null || string.IsNullOrEmpty(signalName))
                return null;
            DTrace trace = pane.AddTrace(signalName);
            trace.TraceProp.ShowZeroLine = showZeroLine;
            return trace;
        }

        /// <summary>The temporary file a default table is written to before it is loaded.</summary>
        internal static string GetTempTableConfigFileName()
        {
            return Path.Combine(Path.GetTempPath(), "TALNOREN_Default.Table");
        }
    }
}
