/*
 * Splits a TimeSpan into hours, minutes, seconds and milliseconds for two-way binding. Each part
 * setter rebuilds the whole span from the new part and the current others through SetTime. SetTime
 * replaces any zero or negative result with one second. Time raises notifications for every part
 * and for itself, but only when the value actually changes.
 */
using System;
using System.Globalization;
using System.Windows;

namespace Perception.Controls.Generic.ViewModels
{
    public class TimeSpanViewModel : Core.Property.PropertyChanged
    {
        private TimeSpan _time = new TimeSpan(0, 1, 0);
        public TimeSpan Time
        {
            get { return _time; }
            set
            {
                if (!_time.Equals(value))
                {
                    _time = value;
                    NotifyPropertyChanged(nameof(Hours));
                    NotifyPropertyChanged(nameof(Minutes));
                    NotifyPropertyChanged(nameof(Seconds));
                    NotifyPropertyChanged(nameof(Milliseconds));
                    NotifyPropertyChanged(nameof(Time));
                }
            }
        }

        public int Hours
        {
            // Days fold into hours, so 1 day 2 hours reads as 26; the rebuilds use days 0 and keep
            // that total.
            get { return Time.Hours + (24 * Time.Days); }
            set
            {
                var current = Time;
                // Hours above 23 roll into days inside TimeSpan; for example, 30 gives 1.06:00:00.
                SetTime(new TimeSpan(days: 0, hours: value, minutes: current.Minutes, seconds: current.Seconds, milliseconds: current.Milliseconds));
            }
        }

        public int Minutes
        {
            get { return Time.Minutes; }
            set
            {
                var current = Time;
                // Uses Hours rather than current.Hours so days survive. Overflow carries upward:
                // 75 minutes on 1:00:00 gives 2:15:00.
                SetTime(new TimeSpan(days: 0, hours: Hours, minutes: value, seconds: current.Seconds, milliseconds: current.Milliseconds));
            }
        }

        public int Seconds
        {
            get { return Time.Seconds; }
            set
            {
                var current = Time;
                SetTime(new TimeSpan(days: 0, hours: Hours, minutes: current.Minutes, seconds: value, milliseconds: current.Milliseconds));
            }
        }

        private void SetTime(TimeSpan timeSpan)
        {
            // For example, setting seconds to -5 on 0:00:03 gives -5 s, which becomes 0:00:01.
            if (timeSpan.TotalMilliseconds <= 0)
            {
                Time = new TimeSpan(days: 0, hours: 0, minutes: 0, seconds: 1);
                return;
            }

            Time = timeSpan;
        }

        public int Milliseconds
        {
            get { return Time.Milliseconds; }
            set
            {
                var current = Time;
                SetTime(new TimeSpan(days: 0, hours: Hours, minutes: current.Minutes, seconds: current.Seconds, milliseconds: value));
            }
        }

        public string TimeSeparator
        {
            // Read from the current culture on every get; no change notification is ever raised
            // for it.
            get { return CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator; }
        }

        private Visibility _visibilityMilliseconds = Visibility.Hidden;

        public Visibility VisibilityMilliseconds
        {
            get { return _visibilityMilliseconds; }
            set
            {
                // The equality check keeps a repeated value from raising PropertyChanged again.
                if (_visibilityMilliseconds != value)
                {
                    _visibilityMilliseconds = value;
                    NotifyPropertyChanged(nameof(VisibilityMilliseconds));
                }
            }
        }

        protected override bool IsDataBindingUsed
        {
            get { return true; }
        }
    }
}
