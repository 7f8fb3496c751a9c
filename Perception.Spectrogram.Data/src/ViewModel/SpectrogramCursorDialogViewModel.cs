/*
 * Drives a cursor readout dialog for a spectrogram. It listens to the cursors interactor, the
 * dialog host, the trace provider and the current active trace. On any relevant change it rebuilds
 * a nine-string Info array through an IDialogFormatter and raises change notifications for Info
 * and the minimize state. The subscription to the active trace is moved to the new trace whenever
 * the provider reports ActiveTrace. DialogFormatter, the default formatter, turns the cursor
 * positions and the amplitudes under them into those strings.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using PRIROLOR.Platform.Presentation.Contour;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Interfaces.Components;
using Perception.Spectrogram.Data.Properties;

namespace Perception.Spectrogram.Data.ViewModel
{
    public class SpectrogramCursorDialogViewModel : PropertyChanged, ICursorDialogViewModel
    {
        private readonly I3DimensionsCursorsInteractor _cursorsInteractor;

        private readonly ICursorsDialogHost _host;

        private readonly IActiveTraceAndTimeSourceProvider _traceProvider;

        /// <summary>
        /// Stays null until SetInformation first runs, which happens either in the constructor or
        /// on the first relevant change event.
        /// </summary>
        private string[] _info;

        private readonly IDialogFormatter _dialogFormatter;


        private readonly ISpectrogramSetup _spectrogramSetup;


        /// <summary>
        /// Holds the trace whose PropertyChanged is currently hooked. UnhookActiveTrace relies on
        /// it to remove that handler.
        /// </summary>
        private ISpectralDisplayTrace _activeTrace;

        private readonly CompositePlotData _compositePlotData;

        private BasicCommand _commandMinimize;
        /// <summary>
        /// Starts as Visibility.Visible, the enum's default value. Only Minimize changes it, and
        /// only to Visible or Collapsed.
        /// </summary>
        private Visibility _visible;


        public SpectrogramCursorDialogViewModel(I3DimensionsCursorsInteractor cursorsInteractor, ICursorsDialogHost host,
            IActiveTraceAndTimeSourceProvider traceProvider, 
            ISpectrogramSetup spectrogramSetup, CompositePlotData compositePlotData,
            IDialogFormatter dialogFormatter = null)
        {
            _cursorsInteractor = cursorsInteractor;
            _host = host;
            _traceProvider = traceProvider;
            // When the caller passes no formatter, the DialogFormatter below is used.
            _dialogFormatter = dialogFormatter ?? new DialogFormatter();
            _spectrogramSetup = spectrogramSetup;
            _compositePlotData = compositePlotData;

            HookPropertyChanged(_cursorsInteractor, OnCursorsChanged);
            HookPropertyChanged(_host, OnHostChanged);
            HookPropertyChanged(traceProvider, OnTraceProviderChanged);

            // Fills Info and TraceName right away when a trace is already active. Otherwise they
            // wait for the first change event.
            if (_traceProvider?.ActiveTrace != null)
            {
                SetTraceInformation(_traceProvider.ActiveTrace);
            }
        }

        /// <summary>
        /// Removes all four subscriptions, including the one on the active trace, but only on an
        /// explicit dispose.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            // Unhooking happens only on an explicit dispose; the active trace subscription is
            // removed here as well.
            if (disposing)
            {
                UnhookActiveTrace();
                UnhookPropertyChanged(_cursorsInteractor, OnCursorsChanged);
                UnhookPropertyChanged(_host, OnHostChanged);
                UnhookPropertyChanged(_traceProvider, OnTraceProviderChanged);
            }

            base.DisposeInternal(disposing);
        }


        private void OnHostChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // A host invalidation can change which frames lie under the cursors, so the info is
            // rebuilt.
            switch (e.PropertyName)
            {
                case "Invalidated":
                    SetInformation();
                    break;
            }
        }

        private void OnTraceProviderChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // A new active trace moves the subscription and rebuilds the info. An XAnnotationMode
            // change only rebuilds the info, since that mode can change how times are formatted.
            switch (e.PropertyName)
            {
                case "ActiveTrace":
                    SetTraceInformation(_traceProvider.ActiveTrace);
                    break;
                case "XAnnotationMode":
                    SetInformation();
                    break;
            }
        }

        private void OnCursorsChanged(object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CursorDataInvalidated":
                    SetInformation();
                    break;
            }
        }


        /// <summary>
        /// The old trace is unhooked before the field is replaced, because afterwards its handler
        /// could no longer be removed. The new trace is hooked only once the info has been rebuilt.
        /// </summary>
        private void SetTraceInformation(ISpectralDisplayTrace Trace)
        {
            UnhookActiveTrace();
            _activeTrace = Trace;
            NotifyPropertyChanged("TraceName");
            SetInformation();
            HookActiveTrace();
        }


        private void UnhookActiveTrace()
        {
            if (null != _activeTrace)
            {
                UnhookPropertyChanged(_activeTrace, OnActiveTraceChanged);
            }
        }

        private void HookActiveTrace()
        {
            if (null != _activeTrace)
            {
                HookPropertyChanged(_activeTrace, OnActiveTraceChanged);
            }
        }

        private void OnActiveTraceChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // A change of Name or PoolEntry only refreshes the displayed name. A ReviewData change
            // rebuilds the whole info array.
            switch (e.PropertyName)
            {
                case "Name":
                case "PoolEntry":
                    NotifyPropertyChanged("TraceName");
                    break;
                case "ReviewData":
                    SetInformation();
                    break;
            }
        }

        public string[] Info
        {
            get { return _info; }
        }

        public string TraceName
        {
            get
            {
                // Reads the provider's current trace rather than the hooked field and shows "---"
                // when no trace is active.
                return _traceProvider.ActiveTrace == null ? "---" : _traceProvider.ActiveTrace.Name;
            }
        }


        ICommand ICursorDialogViewModel.Minimize
        {
            get { return _commandMinimize ?? (_commandMinimize = new BasicCommand(Minimize, true)); }
        }

        private void Minimize()
        {
            // Toggles between Visible and Collapsed. The image and tooltip are notified because
            // both follow _visible.
            switch (_visible)
            {
                case Visibility.Visible:
                    Visible = Visibility.Collapsed;
                    break;
                case Visibility.Collapsed:
                    Visible = Visibility.Visible;
                    break;
            }

            NotifyPropertyChanged("MinimizeImage");
            NotifyPropertyChanged("MinimizeTooltip");
        }

        string ICursorDialogViewModel.MinimizeTooltip
        {
            get
            {
                // Visible gives "Minimize" and Collapsed gives "Restore". The default branch
                // returns an empty string.
                switch (_visible)
                {
                    case Visibility.Visible:
                        return "Minimize";
                    case Visibility.Collapsed:
                        return "Restore";
                    default:
                        return "";
                }
            }
        }

        public Visibility Visible
        {
            get { return _visible; }
            private set
            {
                // Skips the notification when the value does not change.
                if (value == _visible)
                {
                    return;
                }
                _visible = value;
                NotifyPropertyChanged("Visible");
            }
         }

        Bitmap ICursorDialogViewModel.MinimizeImage
        {
            get
            {
                // Any state other than Visible shows the maximize image.
                switch (_visible)
                {
                    case Visibility.Visible:
                        return Resources.Panel_Minimize_10x10;
                    default:
                        return Resources.Panel_Maximize_10x10;
                }
            }
        }


        /// <summary>
        ///   Recomputes the cursor information and
        ///   notifies the view of the changes
        /// </summary>
        private void SetInformation()
        {
            // The transposed flag comes from the composite plot data and the mode from the
            // spectrogram setup. Visible and the minimize values are notified too, so the view
            // refreshes them together with Info.
            _info = _dialogFormatter.CreateInfo(_traceProvider, _cursorsInteractor, _host, _spectrogramSetup.SpectrogramSetupMode, _compositePlotData.IsTransposed);
            

            NotifyPropertyChanged("Info");
            NotifyPropertyChanged("Visible");
            NotifyPropertyChanged("MinimizeImage");
            NotifyPropertyChanged("MinimizeTooltip");
        }
    }


    /// <summary>
    /// Fills nine slots: 0 to 2 and 3 to 5 each hold an active value, an other value and their
    /// absolute difference for one axis, and 6 to 8 hold amplitudes. Slots 6 to 8 start as "---".
    /// </summary>
    public class DialogFormatter : IDialogFormatter
    {
        string[] IDialogFormatter.CreateInfo(IActiveTraceAndTimeSourceProvider traceProvider,
            I3DimensionsCursorsInteractor cursorsInteractor, ICursorsDialogHost host, 
            SpectrogramSetupMode mode,
            bool isTransposed)
        {
            string[] info = new string[9];
            info[6] = "---";
            info[7] = "---";
            info[8] = "---";

            string singleTimeOrRpm, time1, time2;
            double singleTimeOrRpmAct, singleTimeOrRpmOth;
            cursorsInteractor.GetVerticalValues(out singleTimeOrRpmAct, out singleTimeOrRpmOth);

            double singleFrequency, singleFrequencyOther;
            cursorsInteractor.GetHorizontalValues(out singleFrequency, out singleFrequencyOther);

            // "certain" always ends up on the time or RPM axis and "uncertain" on the frequency
            // axis. The vertical cursors carry time when the plot is not transposed, and the
            // horizontal ones when it is. For example, not transposed with vertical values 1.5 and
            // 2.0 and horizontal values 100 and 250, the result is certainAct 1.5, certainOth 2.0,
            // uncertainAct 100 and uncertainOth 250.
            double certainAct = isTransposed ? singleFrequency : singleTimeOrRpmAct;
            double certainOth = isTransposed ? singleFrequencyOther : singleTimeOrRpmOth;
            double uncertainAct = isTransposed ? singleTimeOrRpmAct : singleFrequency;
            double uncertainOth = isTransposed ? singleTimeOrRpmOth : singleFrequencyOther;

            const string certainTimeOrRpmSuffix = "s";
            
            //choose time or rpm
            if (mode == SpectrogramSetupMode.RPM)
            {
                // In RPM mode all three axis values carry the rev/min suffix.
                const string certainRpmSuffix = "rev/min";
                singleTimeOrRpm = Core.Conversion.FloatingPoint.ConvertDoubleToString(certainAct, 3, certainRpmSuffix) + certainRpmSuffix;
                time1 = Core.Conversion.FloatingPoint.ConvertDoubleToString(certainOth, 3, certainRpmSuffix) + certainRpmSuffix;
                time2 = Core.Conversion.FloatingPoint.ConvertDoubleToString(System.Math.Abs(certainAct - certainOth), 3, certainRpmSuffix) + certainRpmSuffix;
            }
            else
            {
                // In time mode the two positions are formatted by the trace provider. The
                // difference is formatted here with an "s" suffix, so in the example above it is
                // built from 0.5.
                singleTimeOrRpm = traceProvider.TimeToString(certainAct, 3);
                time1 = traceProvider.TimeToString(certainOth, 3);
                time2 = Core.Conversion.FloatingPoint.ConvertDoubleToString(System.Math.Abs(certainAct - certainOth), 3, certainTimeOrRpmSuffix) + certainTimeOrRpmSuffix;
            }

            const string uncertainFrequencySuffix = "Hz";
            // The frequency difference is absolute. In the example, 100 and 250 give 150 with the
            // Hz suffix.
            string frequency1 = Core.Conversion.FloatingPoint.ConvertFrequencyToString(uncertainAct) + uncertainFrequencySuffix;
            string frequency2 = Core.Conversion.FloatingPoint.ConvertFrequencyToString(uncertainOth) + uncertainFrequencySuffix;
            string frequency3 = Core.Conversion.FloatingPoint.ConvertFrequencyToString(System.Math.Abs(uncertainAct - uncertainOth)) + uncertainFrequencySuffix;

            // Transposed, the frequency strings go in slots 0 to 2 and the time or RPM strings in
            // 3 to 5. Not transposed, the order is reversed.
            if (isTransposed)
            {
                info[0] = frequency1;
                info[1] = frequency2;
                info[2] = frequency3;
                info[3] = singleTimeOrRpm;
                info[4] = time1;
                info[5] = time2;
            }
            else
            {
                info[0] = singleTimeOrRpm;
                info[1] = time1;
                info[2] = time2;
                info[3] = frequency1;
                info[4] = frequency2;
                info[5] = frequency3;
            }

            //host
            ISpectrogramFrame act = host.GetFrameAtTime((float) certainAct);
            ISpectrogramFrame oth = host.GetFrameAtTime((float) certainOth);

            // Both frames are looked up at the time or RPM values, cast to float. If either lookup
            // returns null, the amplitude slots stay "---".
            if (null != act && null != oth)
            {
                double ampAct, ampOth, ampDiff1, ampDiff2;
                cursorsInteractor.GetZValues(act.FFTFrame, oth.FFTFrame, uncertainAct, uncertainOth, out ampAct, out ampOth, out ampDiff1, out ampDiff2);
                // Units come from the active trace, or are empty when no trace is active.
                string eu = traceProvider.ActiveTrace?.Units ?? "";
                info[6] = Core.Conversion.FloatingPoint.ConvertDoubleToString(ampAct, 3, eu) + eu;
                // Slot 7 holds ampDiff2 and slot 8 holds the absolute value of ampDiff2 minus
                // ampAct. For example, ampAct 3 and ampDiff2 5 give 2 in slot 8.
                info[7] = Core.Conversion.FloatingPoint.ConvertDoubleToString(ampDiff2, 3, eu) + eu;
                info[8] = Core.Conversion.FloatingPoint.ConvertDoubleToString(System.Math.Abs(ampDiff2 - ampAct), 3, eu) + eu;
            }
            else
            {
                info[6] = "---";
                info[7] = "---";
                info[8] = "---";
            }
            return info;
        }
    }
}
