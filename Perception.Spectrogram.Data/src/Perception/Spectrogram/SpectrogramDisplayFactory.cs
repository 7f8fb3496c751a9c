/*
 * Builds the concrete averagers, traces, review controllers and view models that the spectral
 * display asks for through ISpectralFactory, each member turning its arguments into one new object
 * returned as an interface type. The FFT averager, spectral trace model and FFT data trace are
 * handed this factory instance, so they keep a reference back to it. Only the base-averager
 * builder makes a real choice: it picks a class by averaging method, then sets tracking behaviour
 * and a frame limit. The other members only pass constructor arguments along and set at most one
 * property. Most members are explicit interface implementations, so callers reach them only
 * through ISpectralFactory; CreateSpectralTrace and CreateFFTDataTrace are also public.
 */
namespace Perception.Spectrogram
{
    using System.Runtime.Serialization;

    using Perception.FFT;
    using Perception.Interfaces.Components;
    using Perception.SpectralDisplay.Data.Model;
    using Perception.SpectralDisplay.Data.ViewModel;
    using Perception.Spectrogram.Data.ViewModel;

    using TimeView;

    // ReSharper disable once UnusedType.Global
    public class SpectrogramDisplayFactory : ISpectralFactory, ISerializable
    {
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        IFFTAverager ISpectralFactory.CreateAverager(
            AverageMethod eAverage,
            int frameCount,
            SpectrumType specType,
            SpectralDisplayYAxisStyle yAxisStyle,
            int framesize,
            string timeDataSource,
            int sweepID,
            FFTWindow windowType,
            IFFTDataTrace dataTrace)
        {
            // FFTAverager takes frameCount before the averaging method, the reverse of this
            // method's parameter order, so the first two arguments are swapped on purpose when
            // passed on.
            IFFTAverager averager = new FFTAverager(
                frameCount,
                eAverage,
                specType,
                yAxisStyle,
                framesize,
                timeDataSource,
                sweepID,
                windowType,
                dataTrace,
                this);

            return averager;
        }

        IBaseFFTAverager ISpectralFactory.CreateBaseAverager(int MaxNumberOfFrames, AverageMethod averageType, SpectrumType specType)
        {
            // Starting at null means the INSTANTANEOUS and unrecognised cases return null with no
            // frame limit set, so callers must treat null as "no base averaging".
            IBaseFFTAverager averager = null;

            switch (averageType)
            {
                case AverageMethod.LINEAR:
                    {
                        averager = new Perception.FFT.Averaging_Classes.LinearAverager(specType);
                        averager.TrackingBehaviour = new FullAverageTrackingBehaviour();
                    }

                    break;

                case AverageMethod.EXPONENTIAL:
                    {
                        averager = new Perception.FFT.Averaging_Classes.ExponentialAverager(specType);
                        averager.TrackingBehaviour = new FullAverageTrackingBehaviour();
                    }

                    break;

                case AverageMethod.PEAK_HOLD:
                    {
                        averager = new Perception.FFT.Averaging_Classes.PeakHoldAverager(specType);
                        averager.TrackingBehaviour = new FullAverageTrackingBehaviour();
                    }

                    break;

                case AverageMethod.LINEAR_RMS:
                    {
                        averager = new Perception.FFT.Averaging_Classes.LinearRMSAverager(specType);
                        averager.TrackingBehaviour = new FullAverageTrackingBehaviour();
                    }

                    break;

                case AverageMethod.EXPONENTIAL_RMS:
                    {
                        averager = new Perception.FFT.Averaging_Classes.ExponentialRMSAverager(specType);
                        // Exponential RMS is the only case that uses
                        // FullAverageExponentialTrackingBehaviour; the other four methods all get
                        // FullAverageTrackingBehaviour.
                        averager.TrackingBehaviour = new FullAverageExponentialTrackingBehaviour();
                    }

                    break;

                case AverageMethod.INSTANTANEOUS:
                default:
                    return averager;
            }

            // Only the five handled methods reach this line; for example LINEAR with
            // MaxNumberOfFrames 16 yields a LinearAverager with full-average tracking and
            // MaxFrameCount 16.
            averager.MaxFrameCount = MaxNumberOfFrames;

            return averager;
        }

        Perception.Core.Binding.ConcurrentLinkedObservableCollection<Perception.Interfaces.IWPFBaseTrace, ISpectralDisplayTraceDataViewModel> ISpectralFactory.CreateReviewDataController(
            ISpectralDisplayLayout displayLayout,
            ISpectralDisplaySetup displaySetup,
            ISpectralDisplaySpectralSetup spectralSetup,
            System.Collections.ObjectModel.ReadOnlyObservableCollection<Perception.Interfaces.IWPFBaseTrace> collection,
            ILinePlotViewModel linePlotViewModel,
            ICursorsInteractor cursors)
        {
            // The `as` cast passes null to the controller when cursors does not implement
            // ISplitCursorsInteractor; Snapping is switched on before the controller is returned.
            ReviewDataController controller =
                new SpectrogramReviewDataController(
                    displayLayout,
                    displaySetup,
                    spectralSetup,
                    collection,
                    linePlotViewModel,
                    cursors as ISplitCursorsInteractor) { Snapping = true };

            return controller;
        }

        public Perception.Interfaces.IWPFBaseTrace CreateSpectralTrace(DTrace linkedTrace, Perception.Interfaces.IWPFBasePage page, ISpectralDisplayLayout displayLayout, ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup)
        {
            return new SpectralTraceModel(linkedTrace, page, displayLayout, spectralSetup, displaySetup, this);
        }

        ILinePlotViewModel ISpectralFactory.CreateReviewLinePlotViewModel(
            ISpectralDisplayLayout displayLayout,
            ISpectralDisplaySetup displaySetup,
            ISpectralDisplaySpectralSetup spectralSetup,
            IActiveTraceProvider activetraceProvider,
            ISplitCursorsInteractor cursorsInteractor,
            ICursorsViewModelContainer cursorsViewModelContainer,
            Perception.Interfaces.IViewCaptionViewModel captionViewModel)
        {
            // The cursor dialog view model is built first because the line plot view model takes
            // it as a constructor argument, and both share the same cursor interactor.
            var cursorDialogViewModel =
                new CursorDialogViewModel(cursorsInteractor, activetraceProvider);
            var block =
                new Perception.SpectralDisplay.Data.ViewModel.LinePlot.ReviewLinePlotViewModel(
                    displayLayout, displaySetup, spectralSetup, cursorsInteractor, cursorDialogViewModel, cursorsViewModelContainer, captionViewModel);

            return block;
        }

        ITraceSelectionViewModel ISpectralFactory.CreateTraceSelectionViewModel(Perception.Interfaces.IWPFBasePage activepage)
        {
            return new Perception.SpectralDisplay.Data.ViewModel.TraceSelection.TraceSelectionViewModel(activepage);
        }

        public IFFTDataTrace CreateFFTDataTrace(ISpectralDisplayTrace traceModel)
        {
            // FFT data traces get best-effort tracking, unlike the full-average tracking that the
            // base averagers receive.
            var fftTrace = new FFTDataTrace(traceModel, this)
                               {
                                   TrackingBehaviour =
                                       new Perception.FFT.Averaged_Tracking_Behaviours.BestEffortTrackingBehaviour() 
                               };

            return fftTrace;
        }

    }
}
