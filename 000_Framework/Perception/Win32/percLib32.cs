using System;
using System.Diagnostics;

namespace Perception.Win32
{
    /// <summary>
    /// The program's logging and assertion entry points; reports go to the trace listeners.
    /// </summary>
    public static class percLib32
    {
        public static void PERC_ASSERT_FAILURE_EXCEPTION(Exception ex)
        {
            Trace.TraceError(ex == null ? "Exception" : ex.ToString());
        }
    }
}
