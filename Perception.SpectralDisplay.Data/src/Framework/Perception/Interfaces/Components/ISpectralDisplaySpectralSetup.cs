/*
 * Declares the spectral settings of a display: FFT window, spectrum type, resolution and number of
 * lines with their allowed values, and the averaging method, frame count, overlap and start time.
 * It receives the layout through InjectDependencies. Averaging state goes through ResetAverage,
 * UpdateAndResetAverageStartTime and UpdateAveragingSetup.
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
    public interface ISpectralDisplaySpectralSetup : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// AllowedNumberOfLines is a plain List while AllowedResolutions is an
        /// ObservableCollection, so only the resolutions raise collection change events.
        /// </summary>
        List<int> AllowedNumberOfLines { get; }
        void ResetAverage();
        AverageMethod Averaging { get; set; }
        FFTWindow WindowType { get; set; }
        ObservableCollection<double> AllowedResolutions { get; }
        SpectrumType SpectrumType { get; set; }
        bool AveragingEnabled { get; set; }
        double Averaging_EndTime { get; }
        double Averaging_Overlap { get; set; }
        double Averaging_StartTime { get; set; }
        int AverageFrameCount { get; set; }
        double FrameTime { get; }
        double FrequencySpan { get; }
        double Resolution { get; set; }
        int NumberOfLines { get; set; }
        void InjectDependencies(ISpectralDisplayLayout layout);
        void UpdateAndResetAverageStartTime(double averageStartTime);
        /// <summary>
        /// AlwaysResetAverage defaults to false, so a call without an argument does not itself
        /// demand a reset.
        /// </summary>
        void UpdateAveragingSetup(bool AlwaysResetAverage = false);
    }
}
