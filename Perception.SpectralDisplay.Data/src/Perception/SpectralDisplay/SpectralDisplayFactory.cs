/*
 * Builds the spectral display's working objects: FFT averagers, data traces, spectral trace
 * models, review controllers, line-plot and trace-selection view models, and pairs of display
 * cursors. Several creators pass this factory into the new object, so averagers, data traces and
 * trace models can ask the same factory for further objects. CreateBaseAverager maps an averaging
 * method to a concrete averager, gives it a tracking behaviour and then caps its frame count. The
 * static cursor helpers cut an icon strip into 16x16 tiles, turn two tiles into markers with one
 * fixed colour made transparent, and return a red and a cyan cursor.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Media;
using TimeView;
using Perception.Core.Binding;
using Perception.FFT.Averaging_Classes;
using Perception.Interfaces;
using Perception.FFT;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.ViewModel;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot;
using Perception.SpectralDisplay.Data.ViewModel.TraceSelection;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using ISpectralDisplayCursor = Perception.Components.ISpectralDisplayCursor;

namespace Perception.SpectralDisplay
{
    public class SpectralDisplayFactory : ISpectralFactory, ISerializable
    {
        public SpectralDisplayFactory()
        {
        }

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion

        #region Implementation of ISpectralFactory

        IFFTAverager ISpectralFactory.CreateAverager(AverageMethod eAverage, int frameCount, SpectrumType specType,
            SpectralDisplayYAxisStyle yAxisStyle, int framesize, string timeDataSource, int sweepID,
            FFTWindow windowType, IFFTDataTrace dataTrace)
        {
            // The arguments are forwarded unchanged except for order: frameCount comes before
            // eAverage here, and the factory itself is appended last.
            return new FFTAverager(frameCount, eAverage, specType, yAxisStyle, framesize, timeDataSource,
                sweepID, windowType, dataTrace, this);
        }

        IBaseFFTAverager ISpectralFactory.CreateBaseAverager(int MaxNumberOfFrames, AverageMethod averageType,
            SpectrumType specType)
        {
            // Starts as null so that any AverageMethod without a case below is returned as null,
            // and callers must handle that.
            IBaseFFTAverager averager = null;
            switch (averageType)
            {
                case AverageMethod.Linear:
                    averager = new LinearAverager(specType);
                    averager.TrackingBehaviour = new SingleFrameTrackingBehaviour();
                    break;
                case AverageMethod.Exponential:
                    averager = new ExponentialAverager(specType);
                    averager.TrackingBehaviour = new SingleFrameTrackingBehaviour();
                    break;
                case AverageMethod.Peak:
                    averager = new PeakHoldAverager(specType);
                    averager.TrackingBehaviour = new SingleFrameTrackingBehaviour();
                    break;
                case AverageMethod.LinearRMS:
                    averager = new LinearRMSAverager(specType);
                    averager.TrackingBehaviour = new SingleFrameTrackingBehaviour();
                    break;
                case AverageMethod.ExponentialRMS:
                    averager = new ExponentialRMSAverager(specType);
                    // ExponentialRMS is the only method given the exponential tracking behaviour;
                    // the other four cases use SingleFrameTrackingBehaviour.
                    averager.TrackingBehaviour = new SingleFrameExponentialTrackingBehaviour();
                    break;
            }
            // The frame limit is applied after the switch for every matched method, and the null
            // check skips unmatched methods.
            if (averager != null)
                averager.MaxFrameCount = MaxNumberOfFrames;
            return averager;
        }

        public IFFTDataTrace CreateFFTDataTrace(ISpectralDisplayTrace traceModel)
        {
            return new FFTDataTrace(traceModel, this);
        }

        public ConcurrentLinkedObservableCollection<IWPFBaseTrace, ISpectralDisplayTraceDataViewModel>
            CreateReviewDataController(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup,
                ISpectralDisplaySpectralSetup spectralSetup, ReadOnlyObservableCollection<IWPFBaseTrace> collection,
                ILinePlotViewModel linePlotViewModel, ICursorsInteractor cursors)
        {
            // The cast uses 'as', so an interactor that does not implement ISplitCursorsInteractor
            // reaches the controller as null instead of throwing here.
            return new ReviewDataController(displayLayout, displaySetup, spectralSetup, collection, linePlotViewModel,
                cursors as ISplitCursorsInteractor);
        }

        public IWPFBaseTrace CreateSpectralTrace(DTrace linkedTrace, IWPFBasePage page,
            ISpectralDisplayLayout displayLayout,
            ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup)
        {
            return new SpectralTraceModel(linkedTrace, page, displayLayout, spectralSetup, displaySetup, this);
        }

        ILinePlotViewModel ISpectralFactory.CreateReviewLinePlotViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, IActiveTraceProvider activetraceProvider, ISplitCursorsInteractor cursorsInteractor, ICursorsViewModelContainer cursorsViewModelContainer, IViewCaptionViewModel captionViewModel)
        {
            // The cursor dialog view model is built from the same interactor that goes to the line
            // plot, and the active-trace provider is used only for this dialog.
            var cursorDialogViewModel = new CursorDialogViewModel(cursorsInteractor, activetraceProvider);
            return new ReviewLinePlotViewModel(displayLayout, displaySetup, spectralSetup, cursorsInteractor, cursorDialogViewModel, cursorsViewModelContainer, captionViewModel);
        }

        ITraceSelectionViewModel ISpectralFactory.CreateTraceSelectionViewModel(IWPFBasePage activepage)
        {
            return new TraceSelectionViewModel(activepage);
        }
        #endregion

        #region Cursors

        /// <summary>
        /// The strip must hold at least 17 tiles, since indices 15 and 16 are read; both start
        /// values default to 0.0.
        /// </summary>
        public static ObservableCollection<ISpectralDisplayCursor> CreateHorizontalCursors(Bitmap eventIcons,
            double startValue1 = 0.0, double startValue2 = 0.0)
        {
            var imageList = new ImageList()
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new Size(16, 16)
            };
            // AddStrip cuts the strip left to right into 16x16 tiles, so index 15 is the tile
            // spanning pixels 240–255 and index 16 spans 256–271.
            imageList.Images.AddStrip(eventIcons);

            ISpectralDisplayCursor cursor1 = new HorizontalCursorsDataModel(startValue1, Colors.Red);
            var i = 15;
            var tmpIcon = imageList.Images[i];
            // Images[i] is typed as Image, so it is copied into a 16x16 Bitmap to reach
            // MakeTransparent.
            var myIcon1 = new Bitmap(tmpIcon, imageList.ImageSize);
            myIcon1.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
            cursor1.Marker = myIcon1.ConvertBitmap();

            // The second cursor takes the next tile in the strip.
            i++;
            tmpIcon = imageList.Images[i];
            var bitmap = new Bitmap(tmpIcon, imageList.ImageSize);
            bitmap.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));

            ISpectralDisplayCursor cursor2 = new HorizontalCursorsDataModel(startValue2, Colors.Cyan);
            cursor2.Marker = bitmap.ConvertBitmap();

            return new ObservableCollection<ISpectralDisplayCursor>
            {
                cursor1,
                cursor2
            };
        }

        /// <summary>
        /// The strip must hold at least 13 tiles, since indices 11 and 12 (pixels 176–191 and
        /// 192–207) are read; the start values default to 100.0 and 1000.0.
        /// </summary>
        public static ObservableCollection<ISpectralDisplayCursor> CreateVerticalCursors(Bitmap eventIcons,
            double startValue1 = 100.0, double startValue2 = 1000.0)
        {
            var imageList = new ImageList()
            {
                ColorDepth = ColorDepth.Depth32Bit,
                ImageSize = new Size(16, 16)
            };
            imageList.Images.AddStrip(eventIcons);

            ISpectralDisplayCursor cursor1 = new VerticalCursorsDataModel(startValue1, Colors.Red);
            var i = 11;
            var tmpIcon = imageList.Images[i];
            var myIcon1 = new Bitmap(tmpIcon, imageList.ImageSize);
            // Uses the same transparent colour as the horizontal cursor icons.
            myIcon1.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));
            cursor1.Marker = myIcon1.ConvertBitmap();

            i++;
            tmpIcon = imageList.Images[i];
            var bitmap = new Bitmap(tmpIcon, imageList.ImageSize);

            bitmap.MakeTransparent(System.Drawing.Color.FromArgb(222, 185, 166));

            ISpectralDisplayCursor cursor2 = new VerticalCursorsDataModel(startValue2, Colors.Cyan);
            cursor2.Marker = bitmap.ConvertBitmap();

            // The red cursor is at index 0 and the cyan cursor at index 1.
            return new ObservableCollection<ISpectralDisplayCursor>
            {
                cursor1,
                cursor2
            };
        }

        #endregion
    }
}
