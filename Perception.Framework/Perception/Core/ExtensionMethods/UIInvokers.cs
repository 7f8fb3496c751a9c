using System;
using System.Threading;
using System.Windows.Forms;

namespace Perception.Core.ExtensionMethods
{
    /// <summary>
    /// Runs work on the UI thread. Initialize, called on the UI thread, makes a marshaling control there, so calls
    /// from worker threads reach the UI even for a control whose handle is not created yet. (Mono's
    /// WindowsFormsSynchronizationContext marshals to the first thread that made a control, not the current one.)
    /// </summary>
    public static class UIInvokers
    {
        private static Control uiControl;
        private static int uiThreadId;

        public static void Initialize()
        {
            uiControl = new Control();
            uiControl.CreateControl();
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public static void InvokeOnUI(this Control control, Action action)
        {
            if (control.IsDisposed)
            {
                return;
            }
            if (uiControl != null && Thread.CurrentThread.ManagedThreadId != uiThreadId)
            {
                uiControl.Invoke(new Action(() =>
                {
                    if (!control.IsDisposed)
                    {
                        action();
                    }
                }));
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

        /// <summary>Runs the action on the UI thread after the current message (as Control.QueueOnUI does).</summary>
        public static void QueueOnUI(Control control, Action action)
        {
            Common.FormExtensions.QueueOnUI(control, action);
        }
    }

}
