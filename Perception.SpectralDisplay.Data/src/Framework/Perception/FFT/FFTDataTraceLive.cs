using System;
using System.ComponentModel;
using Perception.Core.Property;
using Perception.Interfaces.Components;

namespace Perception.FFT
{
    /// <summary>
    /// The spectra of a trace's live data: while subscribed, each new frame is the spectrum of
    /// the newest frame-size samples of the trace's data source.
    /// </summary>
    public class FFTDataTraceLive : PropertyChanged, IFFTDataTraceLive
    {
        private readonly FFTDataTrace _data;
        private readonly ISpectralDisplayTrace _trace;
        private bool _subscribed;
        private int _frameSize;
        private IFFTFrame _currentFrame;

        public FFTDataTraceLive(ISpectralDisplayTrace trace, ISpectralFactory factory)
        {
            _trace = trace;
            _data = new FFTDataTrace(trace, factory);
        }

        public event EventHandler LiveDataCleared;

        public event Action<int, int> SubscriptionInformationEvent;

        public IFFTFrame CurrentFrame => _subscribed ? _currentFrame : null;

        /// <summary>
        /// The end of the live data received so far (NaN when not subscribed).
        /// </summary>
        public double LiveDataEndTime => _subscribed ? _data.EndTime : double.NaN;

        public double SampleRate => _data.SampleRate;

        public bool SetPoolEntry(string poolEntry, bool ongoingRecording)
        {
            return _data.SetPoolEntry(poolEntry);
        }

        /// <summary>
        /// Subscribes to the trace's data source; false when there is none. The frame size the
        /// data can give (the samples it holds, at most the asked size) is reported.
        /// </summary>
        public bool CreateSubscription()
        {
            _subscribed = !double.IsNaN(_data.SampleRate);
            if (_subscribed && _frameSize > 0)
            {
                int available = (int)Math.Round((_data.EndTime - _data.StartTime) * _data.SampleRate);
                SubscriptionInformationEvent?.Invoke(_frameSize, Math.Min(_frameSize, available));
            }
            return _subscribed;
        }

        public void CancelSubscription(bool removeCurrentFrame)
        {
            _subscribed = false;
            if (removeCurrentFrame)
            {
                _currentFrame = null;
                LiveDataCleared?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Computes the frame of the samples from startTime to endTime.
        /// </summary>
        public bool AddFrame(double startTime, double endTime, bool force)
        {
            if (!_subscribed || double.IsNaN(startTime) || double.IsNaN(endTime))
                return false;
            int frameSize = (int)Math.Round((endTime - startTime) * _data.SampleRate);
            if (!_data.GetFrame(startTime, endTime, frameSize, -1, out IFFTFrame frame))
                return false;
            _currentFrame = frame;
            NotifyPropertyChanged("Data");
            NotifyPropertyChanged(nameof(LiveDataEndTime));
            return true;
        }

        public void FrameSizeChanged(int frameSize)
        {
            _frameSize = frameSize;
            _currentFrame = null;
            LiveDataCleared?.Invoke(this, EventArgs.Empty);
        }

        public void SpectrumTypeChanged(SpectrumType spectrumType)
        {
            _data.ClearCache();
            _currentFrame = null;
            LiveDataCleared?.Invoke(this, EventArgs.Empty);
        }

        public void SetAveragingFrameCount(int frameCount)
        {
            _data.SetAveragingFrameCount(frameCount);
        }

        public void SetComponentVisible(bool visible)
        {
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _subscribed = false;
                _data.Dispose();
            }
            base.DisposeInternal(disposing);
        }
    }
}
