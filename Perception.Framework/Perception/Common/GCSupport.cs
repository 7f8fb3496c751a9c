using System;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>Garbage collections the program asks for, at once or when the UI is idle.</summary>
    public static class GCSupport
    {
        private static bool s_pending;

        public static void CollectNow()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>Collects once when the UI thread next becomes idle.</summary>
        public static void CollectOnIdle()
        {
            if (s_pending)
                return;
            s_pending = true;
            Application.Idle += OnIdle;
        }

        private static void OnIdle(object sender, EventArgs e)
        {
            Application.Idle -= OnIdle;
            s_pending = false;
            CollectNow();
        }
    }
}
