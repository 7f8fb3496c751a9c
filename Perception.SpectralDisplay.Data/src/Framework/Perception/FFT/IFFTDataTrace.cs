/*
 * Contract for the spectra of one trace's recorded data. A pool entry picks the data source,
 * GetFrame computes frames at requested start times, and the stepping methods move a current and
 * an averaging start time together through the data. The stepping methods only change those times
 * and report how much to read in requestDuration; the caller then asks for the frame. In
 * FFTDataTrace, until a source is set, the times read NaN and frame requests fail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using ICommand = System.Windows.Input.ICommand;
using System.Windows.Media;
using Perception.Components;
using Perception.Core.Binding;
using Perception.FFT;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.Data;
using Perception.Interfaces.DisplayLink;
using TimeView;
using TimeDisplayLib;
using Perception.Core.Property;
using System.Windows.Media.Imaging;
using Font = System.Drawing.Font;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;

namespace Perception.FFT
{
    /// <summary>
    /// The spectra of one trace's recorded data: frames computed from the trace's data source
    /// at requested times, averaged as the spectral setup says, and the frame stepping rules.
    /// </summary>
    public interface IFFTDataTrace : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Raised after the trace's data changed and its cached frames were dropped.
        /// </summary>
        event Action DataInvalidated;

        /// <summary>
        /// Raised when a pool entry change swaps the data source, including to or from none.
        /// </summary>
        event Action DataSourceValidityChanged;

        string Name { get; }

        string PoolEntryName { get; }

        string Units { get; }

        double StartTime { get; }

        double EndTime { get; }

        double SampleRate { get; }

        double ReviewDataStartTime { get; }

        double ReviewDataEndTime { get; }

        IFFTFrame CurrentFrame { get; }

        CursorType TrackingCursorType { get; }

        CursorType FreeCursorType { get; }

        /// <summary>
        /// True when the pool entry names an existing entry with a data source; null or empty
        /// leaves no source.
        /// </summary>
        bool SetPoolEntry(string poolEntry);

        bool GetFrame(double startTime, double endTime, int frameSize, int sweepId, out IFFTFrame frame);

        /// <summary>
        /// Hits only for the exact start time and a frame whose bin count is frameSize / 2 + 1; for
        /// example, 1024 samples give 513 bins.
        /// </summary>
        bool GetCachedFrame(double startTime, int frameSize, int sweepId, out IFFTFrame frame);

        ICollection<double> GetSampleRates();

        void ClearCache();

        /// <summary>
        /// In FFTDataTrace, counts below 1 become 1 and the averager is rebuilt on next use.
        /// </summary>
        void SetAveragingFrameCount(int frameCount);

        void ResetAverager();

        void RemoveAverager();

        void SetComponentVisible(bool visible);

        /// <summary>
        /// Moves the frame so it ends at dataAddedEndTime; skipIteration is true while that would
        /// start before the signal or while processing is set.
        /// </summary>
        void UpdateReviewStartTime(double signalStartTime, double dataAddedStartTime, double dataAddedEndTime, ref double currentStartTime, ref double averagingStartTime, double frameTime, bool processing, ref bool background, double overlap, out bool skipIteration);

        /// <summary>
        /// Steps by frameTime times (1 - overlap), so frameTime 1 s with overlap 0.5 steps 0.5 s;
        /// requestDuration stays 0 when the next frame would pass EndTime.
        /// </summary>
        void ReplayNextStartTime(ref double currentStartTime, ref double averagingStartTime, double frameTime, out double requestDuration, double overlap);

        void ReplayPreviousStartTime(double signalStartTime, ref double currentStartTime, ref double averagingStartTime, double frameTime, out double requestDuration, double overlap);

        void FrameEnd(double signalStartTime, ref double frameStartTime, ref double averageStartTime, double frameDuration, out double requestDuration, double overlap, double dataEndTime);

        void ManualFrameStart(double signalStartTime, ref double currentStartTime, ref double averagingStartTime, double frameTime, out double requestDuration, double overlap);

        /// <summary>
        /// In FFTDataTrace, this is the earlier of the frame and averaging starts while averaging
        /// is on.
        /// </summary>
        double DisplayedStartTime(double frameStartTime, double averageStartTime);
    }
}
