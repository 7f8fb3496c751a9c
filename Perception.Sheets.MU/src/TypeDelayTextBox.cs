using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// Text box that tells a change only after the user has stopped typing for Delay milliseconds, or
    /// at once when Enter is pressed or the box is left.
    /// </summary>
    public class TypeDelayTextBox : TextBox
    {
        private readonly Timer _timer;
        private bool _pending;

        public event EventHandler DelayedTextChanged;

        public TypeDelayTextBox()
            : this(null)
        {
        }

        public TypeDelayTextBox(IContainer container)
        {
            container?.Add(this);
            _timer = new Timer { Interval = 1000 };
            _timer.Tick += (s, e) => Commit();
        }

        /// <summary>Milliseconds of quiet before the change is told.</summary>
        [Category("Custom")]
        [DefaultValue(1000)]
        public int Delay
        {
            get { return _timer.Interval; }
            set { _timer.Interval = Math.Max(1, value); }
        }

        /// <summary>Tells a pending change now.</summary>
        public void Commit()
        {
            _timer.Stop();
            if (!_pending)
                return;
            _pending = false;
            DelayedTextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Sets the text without a change being told.</summary>
        public void SetTextSilently(string text)
        {
            _timer.Stop();
            base.Text = text;
            _pending = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            _pending = true;
            _timer.Stop();
            _timer.Start();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
                Commit();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Commit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
