using System;
using System.Threading;
using System.Windows.Forms;

namespace Perception.Core.ExtensionMethods
{
    /// <summary>
    /// Runs work on the UI thread. Initialize, called on the UI thread, keeps that thread's synchronization
    /// context, so calls from worker threads reach the UI even for a control whose handle is not created yet.
    /// </summary>
    public static class UIInvokers
    {
        private static SynchronizationContext uiContext;
        private static int uiThreadId;

        public static void Initialize()
        {
            uiContext = SynchronizationContext.Current as WindowsFormsSynchronizationContext ?? new WindowsFormsSynchronizationContext();
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void InvokeOnUI(this Control control, Action action)
        {
            if (control.IsDisposed)
            {
                return;
            }
            if (uiContext != null && Thread.CurrentThread.ManagedThreadId != uiThreadId)
            {
                uiContext.Send(state =>
                {
                    if (!control.IsDisposed)
                    {
                        action();
                    }
                }, null);
            }
            else if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
