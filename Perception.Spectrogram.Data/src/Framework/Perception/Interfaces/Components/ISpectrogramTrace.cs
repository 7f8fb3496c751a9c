/*
 * Extends the spectral display trace with a frame collection that can be cached for a spectral
 * request, fetched for it and cleared, with cancellation tokens, plus a DataInvalidated event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Perception.FFT;

namespace Perception.Interfaces.Components
{
    public interface ISpectrogramTrace : ISpectralDisplayTrace
    {
            event EventHandler DataInvalidated;
        IEnumerable<IFFTFrame> FrameCollection { get; }
        bool GetFrameCollection(SpectralRequestInfo requestInfo, CancellationToken ct);
        bool CacheFrameCollection(SpectralRequestInfo requestInfo, CancellationToken ct);
        void ClearFrameCollection();
    }
}
