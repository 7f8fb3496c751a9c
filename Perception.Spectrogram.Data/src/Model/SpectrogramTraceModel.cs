using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Model;
using TimeView;

namespace Perception.Spectrogram.Data.Model
{
    /// <summary>
    /// A recorded signal shown as a spectrogram: the spectral display's trace that also computes, caches
    /// and hands out the frames of a whole span, their starts snapped to the frame grid of the signal.
    /// </summary>
    [Serializable]
    public class SpectrogramTraceModel : SpectralTraceModel, ISpectrogramTrace
    {
        [NonSerialized]
        private SpectrogramFrameCache _frames;

        public SpectrogramTraceModel(DTrace trace, IWPFBasePage page, ISpectralDisplayLayout displayLayout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ISpectralFactory factory, ISpectrogramSetup spectrogramSetup)
            : base(trace, page, displayLayout, spectralSetup, displaySetup, factory)
        {
        }

        protected SpectrogramTraceModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private SpectrogramFrameCache Frames => _frames ?? (_frames = new SpectrogramFrameCache(() => m_objData, GetSignalStartTime));

        public IEnumerable<IFFTFrame> FrameCollection => Frames.Frames;

        public bool CacheFrameCollection(SpectralRequestInfo requestInfo, CancellationToken ct)
        {
            return Frames.Cache(requestInfo, ct);
        }

        public bool GetFrameCollection(SpectralRequestInfo requestInfo, CancellationToken ct)
        {
            if (!Frames.Take(requestInfo, ct))
                return false;
            NotifyPropertyChanged(nameof(FrameCollection));
            return true;
        }

        public void ClearFrameCollection()
        {
            Frames.ClearFrames();
            NotifyPropertyChanged(nameof(FrameCollection));
        }

        public new void ClearCache()
        {
            base.ClearCache();
            Frames.Clear();
        }

        /// <summary>
        /// Snaps the start to the frame grid and gives the step between frames as the request duration.
        /// </summary>
        public override void ManualFrameStart(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap)
        {
            Frames.SnapFrameStart(ref currentStartTime, ref averagingStartime, dFrameTime, out requestDuration, overlap);
        }
    }
}
