using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Components;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Model;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Cursors of the spectrogram: a time (or speed) cursor pair and a frequency cursor pair that
    /// together mark points of the contour plot. It remembers the cursor moved last (which the mouse
    /// moves) and reads the amplitudes of the frames under the cursors.
    /// </summary>
    [System.Serializable]
    public class SinglePointCursorsInteractor : CursorsInteractor, I3DimensionsCursorsInteractor
    {
        private readonly ObservableCollection<ISpectralDisplayCursor> _horizontal;
        private readonly ObservableCollection<ISpectralDisplayCursor> _vertical;
        private bool _crosshairMode;
        private IWPFBaseCursor _lastActiveCursor;

        public SinglePointCursorsInteractor(ObservableCollection<ISpectralDisplayCursor> horizontalCursors, ObservableCollection<ISpectralDisplayCursor> verticalCursors, ISpectralDisplayYAxisSetup yaxisSetup, ISpectralDisplayXAxisSetup xaxisSetup, IActiveTraceProvider provider = null)
            : base(horizontalCursors, verticalCursors, yaxisSetup, xaxisSetup, provider)
        {
            _horizontal = horizontalCursors;
            _vertical = verticalCursors;
            foreach (var cursor in _horizontal)
                HookPropertyChanged(cursor, OnCursorChanged);
            foreach (var cursor in _vertical)
                HookPropertyChanged(cursor, OnCursorChanged);
        }

        protected SinglePointCursorsInteractor(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _horizontal = new ObservableCollection<ISpectralDisplayCursor>();
            _vertical = new ObservableCollection<ISpectralDisplayCursor>();
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                foreach (var cursor in _horizontal)
                    UnhookPropertyChanged(cursor, OnCursorChanged);
                foreach (var cursor in _vertical)
                    UnhookPropertyChanged(cursor, OnCursorChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// In crosshair mode both cursors of the last moved index follow the mouse.
        /// </summary>
        public bool CrosshairMode
        {
            get => _crosshairMode;
            set
            {
                if (_crosshairMode == value) return;
                _crosshairMode = value;
                NotifyPropertyChanged(nameof(CrosshairMode));
            }
        }

        /// <summary>
        /// The cursor whose value changed last (the first vertical cursor before any has moved).
        /// </summary>
        public IWPFBaseCursor LastActiveCursor => _lastActiveCursor ?? (_vertical.Count > 0 ? _vertical[0] : null);

        public int ActiveHorizontalCursorIndex => System.Math.Max(0, _horizontal.IndexOf(_lastActiveCursor as ISpectralDisplayCursor));

        public int ActiveVerticalCursorIndex => System.Math.Max(0, _vertical.IndexOf(_lastActiveCursor as ISpectralDisplayCursor));

        /// <summary>
        /// Amplitudes at the four corners the cursors span: actual = actual frame at the actual
        /// frequency, other = other frame at the actual frequency, difference1 = actual frame at the
        /// other frequency, difference2 = other frame at the other frequency (the second cursor's point).
        /// </summary>
        public void GetZValues(IFFTFrame actualFrame, IFFTFrame otherFrame, double actualFrequency, double otherFrequency, out double actual, out double other, out double difference1, out double difference2)
        {
            actual = ValueAt(actualFrame, actualFrequency);
            other = ValueAt(otherFrame, actualFrequency);
            difference1 = ValueAt(actualFrame, otherFrequency);
            difference2 = ValueAt(otherFrame, otherFrequency);
        }

        private static double ValueAt(IFFTFrame frame, double frequency)
        {
            if (frame == null || double.IsNaN(frequency)) return double.NaN;
            return frame.GetValueAtFrequency(frequency, out double value, false, true) ? value : double.NaN;
        }

        private void OnCursorChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISpectralDisplayCursor.Value))
                _lastActiveCursor = sender as IWPFBaseCursor;
        }
    }
}
