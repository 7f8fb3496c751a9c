/*
 * Declares one trace of a spectral display. It fetches FFT frames for a time range or for live
 * data, keeps a current review frame and a current live frame, and moves start times forward or
 * back through the replay methods. It also manages a data subscription and a cache, and exposes
 * its averaging, spectrum, window, axis style and review data range.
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

namespace Perception.Interfaces.Components
{
    public interface ISpectralDisplayTrace : IWPFBaseTrace, ITrackingBehaviour
    {
        bool GetNewFrameData(double startTime, double endTime);
        bool GetNewLiveFrameData(double starttime);
        IFFTFrame CurrentFrame { get; }
        IFFTFrame CurrentFrameLive { get; }
        bool CreateSubscription();
        double DisplayedStartTime(double frameStartTime, double averageStartTime);
        string Name { get; set; }
        string PoolEntry { get; set; }
        string Units { get; }
        void CancelSubscription(bool removeCurrentFrame);
        void ClearCache();
        void DisposeLiveTrace();
        /// <summary>
        /// The frame-start methods take the current and averaging start times by ref and return a
        /// request duration through out. A caller passes its own variables and reads the updated
        /// times and request length back after the call.
        /// </summary>
        void FrameEnd(ref double frameStartTime, ref double averageStartTime, double dFrameDuration, out double requestDuration, double overlap, double DataEndTime);
        void ManualFrameStart(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap);
        void ReplayNextStartTime(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap);
        void ReplayPreviousStartTime(ref double currentStartTime, ref double averagingStartime, double dFrameTime, out double requestDuration, double overlap);
        /// <summary>
        /// Also updates background by ref and reports skipIteration through out, so a caller's loop
        /// can skip a pass based on the result.
        /// </summary>
        void UpdateReviewStartTime(double dataAddedstartTime, double dataAddedEndTime, ref double currentStartTime, ref double averagingStartime, double dFrameTime, bool processing, ref bool background, double overlap, out bool skipIteration);
        void ResetAverage();
        bool AveragingEnabled { get; }
        double AveragingOverlap { get; }
        AverageMethod Averaging { get; }
        SpectrumType Spectrum { get; }
        FFTWindow Window { get; }
        SpectralDisplayYAxisStyle YAxisStyle { get; }
        System.Windows.Media.Color PrimaryColor { get; }
        bool Enabled { get; set; }
        bool IsActive { get; set; }
        double ReviewDataStartTime { get; }
        double ReviewDataEndTime { get; }
    }
}
