using System;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>Closing, disposing and queueing work for forms and controls from any thread.</summary>
    public static class FormExtensions
    {
        /// <summary>Runs the action later on the control's UI thread (or now when it has no window yet).</summary>
        public static void QueueOnUI(this Control control, Action action)
        {
            if (control.IsDisposed)
                return;
            if (control.IsHandleCreated)
                control.BeginInvoke(action);
            else
                action();
        }

        /// <summary>Closes the form on its own thread; a form not shown yet closes once it shows (Close would dispose it).</summary>
        public static void SafeClose(this Form form)
        {
            if (form == null || form.IsDisposed)
                return;
            if (!form.IsHandleCreated)
            {
                form.Shown += (sender, e) => form.Close();
                if (!form.IsHandleCreated)
                    return;
            }
            if (form.InvokeRequired)
                form.BeginInvoke(new Action(form.Close));
            else
                form.Close();
        }

        /// <summary>Closes and disposes the form on its own thread.</summary>
        public static void SafeDispose(this Form form)
        {
            if (form == null || form.IsDisposed)
                return;
            if (form.InvokeRequired)
                form.BeginInvoke(new Action(() => { form.Close(); form.Dispose(); }));
            else
            {
                form.Close();
                form.Dispose();
            }
        }
    }
}
