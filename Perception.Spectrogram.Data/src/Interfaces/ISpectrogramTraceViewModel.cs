namespace Perception.Spectrogram.Data.Interfaces;

using Perception.FFT;
using Perception.Interfaces.Components;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// It represents the main ViewModel of a Spectrogram Trace, 
/// which is the interface between the model and the GUI
/// The implementation of this is the same for 1D, 2D and 3D spectrogram types
/// </summary>
public interface ISpectrogramTraceViewModel : System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// Triggered when model TraceLimits are changed
    /// </summary>
    event EventHandler DataInvalidated;

    /// <summary>
    /// Gets a value indicating whether the trace associated with this viewmodel is active
    /// for a recording session.
    /// Only active traces should have data calculated and displayed
    /// </summary>
    bool IsActive { get; }

    /// <summary>
    /// Gets the frames in temporal order
    /// </summary>
    IEnumerable<IFFTFrame> FrameCollection { get; }

    /// <summary>
    /// Get the review data start time by checking the view frame collection
    /// </summary>
    double ReviewDataStartTime { get;  }

    /// <summary>
    /// Gets the Trace Display Model
    /// </summary>
    ISpectrogramTrace TraceModel { get; }

    /// <summary>
    /// Retrieves the data for the given request
    /// </summary>
    Task<bool> GetDataAsync(SpectralRequestInfo requestInfo, CancellationToken ct);

    /// <summary>
    /// Updates the cached data.
    /// The data request parameters will be based on parameters currently being displayed
    /// </summary>
    Task<bool> CacheDataAsync(SpectralRequestInfo requestInfo, CancellationToken ct);

    /// <summary>
    /// Clears the current contents of the FrameCollection, but keeps cache
    /// </summary>
    void ClearFrameCollectionAndCache();
}
