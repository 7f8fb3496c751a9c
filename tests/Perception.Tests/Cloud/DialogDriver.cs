using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Perception.Tests.Cloud
{
    /// <summary>
    /// Answers the tool's modal dialogs in turn from a timer on the test thread (it ticks inside their modal
    /// loops). Each step takes the first visible form it accepts. After a minute every open form is cancelled, so
    /// a failing test ends.
    /// </summary>
    internal sealed class DialogDriver : IDisposable
    {
        private readonly Queue<Func<Form, bool>> steps;
        private readonly Timer timer = new Timer { Interval = 50 };
        private readonly DateTime deadline = DateTime.Now.AddMinutes(1);

        public DialogDriver(params Func<Form, bool>[] steps)
        {
            this.steps = new Queue<Func<Form, bool>>(steps);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        public int Remaining => steps.Count;

        public static Func<Form, bool> Answer<T>(DialogResult result, Action<T> fill = null) where T : Form
        {
            return form =>
            {
                if (!(form is T))
                {
                    return false;
                }
                fill?.Invoke((T)form);
                form.DialogResult = result;
                return true;
            };
        }

        public static Func<Form, bool> MessageBox(string caption, DialogResult result)
        {
            return form =>
            {
                if (form.GetType().Name != "MessageBoxForm" || form.Text != caption)
                {
                    return false;
                }
                form.DialogResult = result;
                return true;
            };
        }

        /// <summary>
        /// Closes a dialog once its Close button is enabled (the progress form's finished or failed state).
        /// </summary>
        public static Func<Form, bool> CloseWhenDone<T>() where T : Form
        {
            return form =>
            {
                var close = form is T ? (Button)form.Controls.Find("closeButton", true).Single() : null;
                if (close == null || !close.Enabled)
                {
                    return false;
                }
                close.PerformClick();
                return true;
            };
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            List<Form> forms = Application.OpenForms.Cast<Form>().Where(form => form.Visible).ToList();
            if (DateTime.Now > deadline)
            {
                forms.ForEach(form => form.DialogResult = DialogResult.Cancel);
                return;
            }
            if (steps.Count > 0 && forms.Any(form => steps.Peek()(form)))
            {
                steps.Dequeue();
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
