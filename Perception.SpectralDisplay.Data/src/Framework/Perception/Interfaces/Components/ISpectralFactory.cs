/*
 * Declares the factory that builds the working parts of a spectral display: averagers, the review
 * data controller, the review line plot view model, the trace selection view model, FFT data
 * traces and spectral traces. ISpectralDisplayLayout holds one through its settable Factory
 * property.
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
    public interface ISpectralFactory
    {
        /// <summary>
        /// Takes everything an averager needs in one call, from the averaging method and frame
        /// count to the FFT window, source name, sweep ID and an IFFTDataTrace such as
        /// CreateFFTDataTrace returns.
        /// </summary>
        IFFTAverager CreateAverager(AverageMethod eAverage, int frameCount, SpectrumType specType, SpectralDisplayYAxisStyle yAxisStyle, int framesize, string timeDataSource, int sweepID, FFTWindow windowType, IFFTDataTrace dataTrace);
        IBaseFFTAverager CreateBaseAverager(int MaxNumberOfFrames, AverageMethod averageType, SpectrumType specType);
        /// <summary>
        /// Returns a ConcurrentLinkedObservableCollection typed with IWPFBaseTrace and
        /// ISpectralDisplayTraceDataViewModel. It is built from the read-only trace collection
        /// together with the layout, both setups, a line plot view model and the cursors.
        /// </summary>
        ConcurrentLinkedObservableCollection<IWPFBaseTrace, ISpectralDisplayTraceDataViewModel> CreateReviewDataController(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, ReadOnlyObservableCollection<IWPFBaseTrace> collection, ILinePlotViewModel linePlotViewModel, ICursorsInteractor cursors);
        ILinePlotViewModel CreateReviewLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, IActiveTraceProvider activetraceProvider, ISplitCursorsInteractor cursorsInteractor, ICursorsViewModelContainer cursorsViewModelContainer, IViewCaptionViewModel captionViewModel);
        ITraceSelectionViewModel CreateTraceSelectionViewModel(IWPFBasePage activepage);
        IFFTDataTrace CreateFFTDataTrace(ISpectralDisplayTrace traceModel);
        IWPFBaseTrace CreateSpectralTrace(DTrace linkedTrace, IWPFBasePage page, ISpectralDisplayLayout displayLayout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup);
    }
}
