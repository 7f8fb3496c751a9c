using System;

namespace Perception.Common
{
    /// <summary>Passes the steps of long operations (by operation name) to whoever shows progress.</summary>
    public static class ProgressNotifier
    {
        public static event EventHandler<ProgressNotifierEventArgs> Notified;

        public static void Notify(string operation, ProgressNotifierEventArgs e)
        {
            Notified?.Invoke(operation, e);
        }
    }
}
