/*
 * Holds the layout-level state of a spectral display: the spectral and display setups, zoom
 * rectangles, display naming, the restriction level and the time limits used when stepping through
 * frames. Settings are written into a SerializationInfo by GetObjectData and read back by the
 * protected constructor; the restored start time is applied later, in PostLoadAbstract. Several
 * base-class hooks on start time, linking and data changes raise ClearYAxisStabilityList and then
 * either move the averaging start time or ask the spectral setup to rebuild its averaging. A
 * static license provider is shared by every instance. InjectDependencies swaps in new setups and
 * passes them on to the pages or, when there are no pages, to the traces.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Threading;

using TimeDisplayLib;
using TimeView;
using RecordingInterface;

using Perception.Common;
using Perception.Common.Helpers;
using Perception.Core;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Core.Numerics;
using Perception.Components;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.FFT;
using Perception.SpectralDisplay.Data.Properties;
using Perception.SpectralDisplay.Data.ViewModel;
using Perception.ILO.Engine;
using Perception.Core.Extensions;
using System.Threading.Tasks;
using System.Threading;


using LiveStateType = Perception.Interfaces.LiveState;
using CtrlAveragingType = Perception.FFT.AverageMethod;
#pragma warning disable 618   // obsolete items

namespace Perception.SpectralDisplay.Data.Model
{
    public class LayoutDataModel : BaseLayoutDataModel, 
        ISpectralDisplayLayout, 


        IWPFBaselayout, 
        INotifyPropertyChanged, ISerializable, IActiveTraceProvider,
        IActiveTraceAndTimeSourceProvider
    {
        /// <summary>
        /// Restriction level, stored under the c_Restictions key and exposed through Restrictions.
        /// </summary>
        private RestrictionsType _restrictionsType;
        /// <summary>
        /// True while a frame-size notification is pending; it is only read and written under
        /// m_objDirtyForceLock, so overlapping SubscriptionInformation calls produce a single
        /// message.
        /// </summary>
        private bool m_bGuard;
        /// <summary>
        /// Name used by DisplayName when no overwritten name is set; it is changed only through
        /// SetLinkedUserName or deserialization.
        /// </summary>
        private string _linkedUserNameName;

        /// <summary>
        /// Keys for the SerializationInfo entries; each string is part of the stored layout format,
        /// so changing one stops layouts saved earlier from restoring that value.
        /// </summary>
        private const string c_Restictions = "Restictions";
        private const string c_ZoomValues = "ZoomValues";
        private const string c_AltZoomValues = "AltZoomValues";
        private const string c_SavedViewType = "SavedViewType";
        private const string c_SavedSplitMode = "SavedSplitMode";
        private const string c_ReloadedStartTime = "ReloadedStartTime";
        private const string c_Factory = "Factory";
        private const string c_OverwrittenDisplayName = "OverwrittenDisplayName";
        private const string c_LinkedUserName = "linkedUserName";

        private const string c_HorizontalCursors = "HorizontalCursors";
        private const string c_VerticalCursors = "VerticalCursors";
        private const string c_LinkedCursors = "LinkedCursors";
        private const string c_HorizontalCursorsVisible = "HorizontalCursorsVisible";
        private const string c_VerticalCursorsVisible = "VerticalCursorsVisible";


        /// <summary>
        /// Cursor settings below are readonly and are assigned only in the deserialization
        /// constructor; they are surfaced through the obsolete cursor properties at the end of the
        /// class.
        /// </summary>
        private readonly bool _linkedCursors;
        private readonly bool _horizontalCursorsVisible;
        /// <summary>
        /// Static, so one provider is shared by every layout; the constructor and
        /// InjectDependencies both write it, and IsLicensed reads it.
        /// </summary>
        private static ILicenseProvider _licenseProvider;
        private string _overwrittenDisplayName;
		/// <summary>
		/// Guards m_bGuard between the caller of SubscriptionInformation and the background task
		/// that shows the notification.
		/// </summary>
		internal object m_objDirtyForceLock = new object();


        // serialized values
        private double _reloadedStartTime = double.NaN;
        private readonly ObservableCollection<ISpectralDisplayCursor> _horizontalCursors = new ObservableCollection<ISpectralDisplayCursor>();
        private readonly bool _verticalCursorsVisible = true;
        private readonly ObservableCollection<ISpectralDisplayCursor> _verticalCursors = new ObservableCollection<ISpectralDisplayCursor>();

        /// <summary>
        /// Zoom rectangles in percentages of the axis ranges; each is saved as one comma-separated
        /// string and parsed back in the deserialization constructor.
        /// </summary>
        public ObservableCollection<ZoomRectangle> ZoomValues { get; } = new ObservableCollection<ZoomRectangle>();
        public ObservableCollection<ZoomRectangle> AltZoomValues { get; } = new ObservableCollection<ZoomRectangle>();
        /// <summary>
        /// Two split-mode slots, restored as a whole array from the serialized layout.
        /// </summary>
        public eSplit[] SavedSplitMode { get; set; } = new eSplit[2];

        /// <summary>
        /// While true, ValidateTraces returns at once and leaves every trace's Enabled flag as it
        /// is.
        /// </summary>
        public bool DualRateAllowed { get; set; } = true;

        /// <summary>
        /// The factory is kept for creating pages and for passing to traces in InjectDependencies.
        /// </summary>
        public LayoutDataModel(ITimeReference timeReference, ILicenseProvider licenseProvider, ISpectralFactory factory, bool isDisplayLinked) : base(timeReference, isDisplayLinked)
        {
            Factory = factory;

            if (licenseProvider != null)
            {
                // A stored provider that is not licensed is never replaced here. For example, if
                // the first layout stored an unlicensed provider, every later constructor keeps
                // it; if the stored one is licensed, each new non-null provider replaces it.
                if (_licenseProvider == null || _licenseProvider.IsLicensed)
                {
                    _licenseProvider = licenseProvider;
                }
            }
        }

        /// <summary>
        /// Detaches the y-scale and spectral-setup handlers before base disposal, so changes in the
        /// setups no longer call back into a disposed layout.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                Unhook();
                _yAxisSetup.UnhookPropertyChanged(OnYScaleChanged);
                _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);

            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// False when no provider has been stored yet, as well as when the stored provider is not
        /// licensed.
        /// </summary>
        internal override bool IsLicensed
        {
            get
            {
                return (_licenseProvider != null && _licenseProvider.IsLicensed);
            }
        }

        /// <summary>
        /// Restores the fields written by GetObjectData. Zoom rectangles are rebuilt from their
        /// string form, traces are then validated, and the cursor settings are read last.
        /// </summary>
        protected LayoutDataModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Factory = info.GetValue(c_Factory, Factory);

            _restrictionsType = info.GetValue(c_Restictions, _restrictionsType);

            // Each zoom rectangle arrives as one string, which avoids culture-dependent number
            // formatting in the stored data.
            List<string> zoomValues = new List<string>();
            List<string> altZoomValues = new List<string>();


            zoomValues = info.GetValue(c_ZoomValues, zoomValues);
            altZoomValues = info.GetValue(c_AltZoomValues, altZoomValues);
            SavedViewTypes = info.GetValue(c_SavedViewType, SavedViewTypes);
            SavedSplitMode = info.GetValue(c_SavedSplitMode, SavedSplitMode);
            _reloadedStartTime = info.GetValue(c_ReloadedStartTime, _reloadedStartTime);
            _overwrittenDisplayName = info.GetValue(c_OverwrittenDisplayName, _overwrittenDisplayName);
            _linkedUserNameName = info.GetValue(c_LinkedUserName, _linkedUserNameName);

            // Fields 0 to 3 are the frequency and amplitude percentages, and fields 4 and 5 are
            // the optional stored base amplitudes. For example, "0.1,0.9,0,1,," gives a rectangle
            // with no stored base values, because empty fields are skipped.
            if (zoomValues != null)
            {
                foreach (string val in zoomValues)
                {
                    string[] values = val.Split(new[] { ',' });
                    // Strings with fewer than four fields are dropped without an error; a
                    // malformed number in a field still throws from double.Parse.
                    if (values.Length >= 4)
                    {
                        ZoomRectangle rect = new ZoomRectangle
                        {
                            MinFrequencyPercentage = double.Parse(values[0], CultureInfo.InvariantCulture),
                            MaxFrequencyPercentage = double.Parse(values[1], CultureInfo.InvariantCulture),
                            MinAmplitudePercentage = double.Parse(values[2], CultureInfo.InvariantCulture),
                            MaxAmplitudePercentage = double.Parse(values[3], CultureInfo.InvariantCulture),
                        };
                        // The two base amplitude fields are read only when all six fields are
                        // present, so a four-field string leaves both unset.
                        if (values.Length >= 6)
                        {
                            if (!string.IsNullOrEmpty(values[4]))
                            rect.StoredBaseMinAmplitude = double.Parse(values[4], CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(values[5]))
                            rect.StoredBaseMaxAmplitude = double.Parse(values[5], CultureInfo.InvariantCulture);
                        }

                        ZoomValues.Add(rect);
                    }
                }
            }

            // Same format and rules as ZoomValues, filled into AltZoomValues.
            if (altZoomValues != null)
            {
                foreach (string val in altZoomValues)
                {
                    string[] values = val.Split(new[] { ',' });
                    if (values.Length >= 4)
                    {
                        ZoomRectangle rect = new ZoomRectangle
                        {
                            MinFrequencyPercentage = double.Parse(values[0], CultureInfo.InvariantCulture),
                            MaxFrequencyPercentage = double.Parse(values[1], CultureInfo.InvariantCulture),
                            MinAmplitudePercentage = double.Parse(values[2], CultureInfo.InvariantCulture),
                            MaxAmplitudePercentage = double.Parse(values[3], CultureInfo.InvariantCulture),
                        };
                        if (values.Length >= 6)
                        {
                            if (!string.IsNullOrEmpty(values[4]))
                            rect.StoredBaseMinAmplitude = double.Parse(values[4], CultureInfo.InvariantCulture);
                            if (!string.IsNullOrEmpty(values[5]))
                            rect.StoredBaseMaxAmplitude = double.Parse(values[5], CultureInfo.InvariantCulture);
                        }

                        AltZoomValues.Add(rect);
                    }
                }
            }
			
            // Runs before the cursor entries are read; with DualRateAllowed at its default of true
            // it leaves trace flags unchanged.
            ValidateTraces();

            _horizontalCursors = info.GetValue(c_HorizontalCursors, _horizontalCursors);
            _verticalCursors = info.GetValue(c_VerticalCursors, _verticalCursors);
            _horizontalCursorsVisible = info.GetValue(c_HorizontalCursorsVisible, _horizontalCursorsVisible);
            _verticalCursorsVisible = info.GetValue(c_VerticalCursorsVisible, _verticalCursorsVisible);
            _linkedCursors = info.GetValue(c_LinkedCursors, _linkedCursors);
        }

        /// <summary>
        /// Writes the base data and then this layout's settings. Cursor fields are not written
        /// here.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue(c_Factory, Factory);
            info.AddValue(c_Restictions, _restrictionsType);

            List<string> zoomValues = new List<string>();
            List<string> altZoomValues = new List<string>();

            // Every number is written with G17 in the invariant culture so that it parses back to
            // the same double. A null stored base amplitude becomes an empty field; for example, a
            // rectangle from 10% to 90% frequency and 0% to 100% amplitude with no base values is
            // written as "0.1,0.9,0,1,,".
            foreach (var value in ZoomValues)
            {
                // for the deserializer NOT to interpret , as digital separator , all double as string, separated by ','
                zoomValues.Add(value.MinFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.MaxFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.MinAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.MaxAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.StoredBaseMinAmplitude?.ToString("G17", CultureInfo.InvariantCulture) + "," + value.StoredBaseMaxAmplitude?.ToString("G17", CultureInfo.InvariantCulture));
            }
            foreach (var value in AltZoomValues)
            {
                // for the deserializer NOT to interpret , as digital separator , all double as string, separated by ','
                altZoomValues.Add(value.MinFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.MaxFrequencyPercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.MinAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.MaxAmplitudePercentage.ToString("G17", CultureInfo.InvariantCulture) + "," + value.StoredBaseMinAmplitude?.ToString("G17", CultureInfo.InvariantCulture) + "," + value.StoredBaseMaxAmplitude?.ToString("G17", CultureInfo.InvariantCulture));
            }
            info.AddValue(c_ZoomValues, zoomValues);
            info.AddValue(c_AltZoomValues, altZoomValues);
            info.AddValue(c_SavedViewType, SavedViewTypes);
            info.AddValue(c_SavedSplitMode, SavedSplitMode);
            // Stores the averaging start time when averaging is enabled and the layout StartTime
            // otherwise; PostLoadAbstract applies this one value to both.
            info.AddValue(c_ReloadedStartTime, _spectralSetup.AveragingEnabled ? _spectralSetup.Averaging_StartTime : StartTime);
            info.AddValue(c_OverwrittenDisplayName, _overwrittenDisplayName);
            info.AddValue(c_LinkedUserName, _linkedUserNameName);
        }

        /// <summary>
        /// Called after loading. A restored start time is copied into the averaging start and into
        /// StartTime. The averaging setup is then refreshed unless the averaging flags include
        /// avFreeze.
        /// </summary>
        internal override void PostLoadAbstract()
        {
            if (!double.IsNaN(_reloadedStartTime))
            {
                _spectralSetup.Averaging_StartTime = _reloadedStartTime;
                StartTime = _reloadedStartTime;
            }

            // Cleared so that a later PostLoadAbstract call does not apply the same restored time
            // again.
            _reloadedStartTime = double.NaN;

            if (_spectralSetup != null && (_spectralSetup.Averaging & CtrlAveragingType.avFreeze) != CtrlAveragingType.avFreeze)
            {
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }

        /// <summary>
        /// Maps a requested frame size onto SpectralConstants.AllowedFrameSizes by scanning the
        /// list in its stored order.
        /// </summary>
        internal override int MakeValidFrameSize(int value, bool roundUp = true)
        {
            var allowedValues = SpectralConstants.AllowedFrameSizes;

            // Rounding up returns the first allowed value that is at least the request, or the
            // last entry if none is. For example, with the list 256, 512, 1024 and a request of
            // 600, the result is 1024, and a request of 5000 gives 1024.
            if (roundUp)
            {
                int newValue = allowedValues[allowedValues.Count - 1];
                foreach (int st in allowedValues)
                {
                    if (st >= value)
                    {
                        newValue = st;
                        break;
                    }
                }
                return newValue;
            }
            else
            {
                // Rounding down keeps the last value reached before an entry exceeds the request,
                // and falls back to the first entry. With 256, 512, 1024, a request of 600 gives
                // 512, and a request of 100 gives 256.
                int newValue = allowedValues[0];
                foreach (int st in allowedValues)
                {
                    if (st > value)
                        break;

                    newValue = st;
                }
                return newValue;

            }
        }

        protected override void SetLinkedDisplayAbstract(ITimeDisplay newValue)
        {
            // The averaging setup is refreshed only when a linked layout is already held; the
            // y-axis list is cleared in either case.
            ClearYAxisAveragingList();

            if (_spectralSetup != null && m_itfLinkedDisplayLayout != null)
            {
                _spectralSetup.UpdateAveragingSetup(false);
            }
        }

        protected override void SyncPropertiesAbstract(DLayout itfLinkedDisplayLayout)
        {
        }

        protected override void SyncWithDisplayAbstract(DLayout itfLinkedDisplayLayout)
        {
        }

        protected override void UnSyncAbstract()
        {
        }

        /// <summary>
        /// When averaging is not frozen, the new start time also becomes the averaging start time.
        /// </summary>
        protected override void ResetStartTimeAbstract(double dStartTime)
        {
            ClearYAxisAveragingList();
            if (_spectralSetup != null && ((_spectralSetup.Averaging & CtrlAveragingType.avFreeze) != CtrlAveragingType.avFreeze))
            {
                _spectralSetup.Averaging_StartTime = dStartTime;
            }
        }

        /// <summary>
        /// Reverses the step above: when averaging is not frozen, the caller's start time is
        /// replaced by the averaging start time.
        /// </summary>
        protected override void UpdateStartTimeAbstract(ref double dStartTime)
        {
            ClearYAxisAveragingList();
            if (_spectralSetup != null && ((_spectralSetup.Averaging & CtrlAveragingType.avFreeze) != CtrlAveragingType.avFreeze))
            {
                dStartTime = _spectralSetup.Averaging_StartTime;
            }
        }

        /// <summary>
        /// Clears every page's averages and caches as well as the y-axis list, with no check of the
        /// freeze state.
        /// </summary>
        protected override void ForceResetStartTimeAbstract()
        {
            ClearYAxisAveragingList();
            ResetAverageAndClearCache();
        }

        public override BasePage CreatePage()
        {
            return new SpectralPageDataModel(this,
                                             _spectralSetup,
                                             _displaySetup, Factory);
        }

        /// <summary>
        /// Passes true to UpdateAveragingSetup, as PostLoadAbstract does, while frame-size and link
        /// changes pass false.
        /// </summary>
        internal override void DataInvalidatedAbstract()
        {
            if (_spectralSetup != null)
            {
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }

        internal override void DataSourceValidityChangedAbstract()
        {
        }

        internal override void SetActivePageAbstract(BasePage page)
        {
        }
        internal override void SetHorDivisionsAbstract(int newValue)
        {
        }
        internal override void SetVerDivisionsAbstract(int newValue)
        {
        }

        /// <summary>
        /// Averages are reset only when the start moves earlier by more than 0.01 and the averaging
        /// mode is not exactly avFreeze. For example, StartTime 5.0 with a new value of 4.98 gives
        /// a difference of 0.02 and a reset, while 5.5 gives a negative difference and none.
        /// </summary>
        internal override void SetStartTimeAbstract(double dStartTime)
        {
            bool bResetAverage = false;

            if (StartTime - dStartTime > 0.01)
            {
                if ((_spectralSetup?.Averaging ?? CtrlAveragingType.avFreeze) != CtrlAveragingType.avFreeze)
                {
                    bResetAverage = true;
                }
            }

            if (bResetAverage)
            {
                ClearYAxisAveragingList();
                ResetAverageAndClearCache();
            }
        }

        /// <summary>
        /// Replaces the static license provider without conditions, even with null, unlike the
        /// constructor. Handlers are moved from the old y-scale and spectral setup to the new ones,
        /// so only the new setups raise OnYScaleChanged and OnSpectralSetupChanged.
        /// </summary>
        public void InjectDependencies(ISpectralDisplaySpectralSetup spectralSetup, ISpectralDisplaySetup displaySetup, ILicenseProvider licenseProvider)
        {
            _licenseProvider = licenseProvider;

            _yAxisSetup.UnhookPropertyChanged(OnYScaleChanged);
            _yAxisSetup = null;
            _displaySetup = displaySetup;
            // With no display setup, _yAxisSetup stays null and no y-scale handler is attached.
            if (_displaySetup != null)
            {
                _yAxisSetup = _displaySetup.YScale;
                _yAxisSetup.HookPropertyChanged(OnYScaleChanged);
            }



            _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);
            _spectralSetup = spectralSetup;
            _spectralSetup.HookPropertyChanged(OnSpectralSetupChanged);

            ReadOnlyCollection<IWPFBasePage> pages = GetPages();

            // Every page is cast to SpectralPageDataModel, so this loop expects the layout to hold
            // only spectral pages.
            foreach (SpectralPageDataModel page in pages)
            {
                page.InjectDependencies(this, _spectralSetup, _displaySetup);
            }

            // Without pages, traces get the setups directly and null is passed in place of a page.
            if (pages?.Count == 0)
            {
                if (Traces?.Count > 0)
                {
                    foreach (SpectralTraceModel trace in Traces)
                    {
                        trace.InjectDependencies(null, this, _spectralSetup, _displaySetup, Factory);
                    }
                }
            }


        }


        public ISpectralDisplaySpectralSetup SpectralSetup
        {
            get
            {
                return _spectralSetup;
            }
        }

        /// <summary>
        /// These restrictions are to narrow down the software by closing control-panels and limiting in put so the user do not change anything.
        /// </summary>
        public RestrictionsType Restrictions
        {
            get { return _restrictionsType; }
            set
            {
                // Setting the same value again raises no change notification.
                if (_restrictionsType == value)
                {
                    return;
                }

                _restrictionsType = value;
                NotifyPropertyChanged("Restrictions");
            }
        }

        /// <summary>
        /// MLHIDE
        /// </summary>
        public string OverwrittenDisplayName
        {
            get
            {
                return _overwrittenDisplayName;
            }
            // Raises notifications for both the property and DisplayName, because DisplayName
            // prefers this value whenever it is non-empty.
            set
            {
                if (value == _overwrittenDisplayName)
                {
                    return;
                }

                _overwrittenDisplayName = value;
                NotifyPropertyChanged(c_OverwrittenDisplayName);
                NotifyPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Stores the linked user name, which is shown as display name when no overwritten name is set.
        /// </summary>
        public void SetLinkedUserName(string userName)
        {
            // Only DisplayName is notified, since the linked name has no property of its own.
            _linkedUserNameName = userName;
            NotifyPropertyChanged("DisplayName");
        }

        /// <summary>
        /// MLHIDE
        /// </summary>
        public string DisplayName
        {
            // A null or empty overwritten name falls back to the linked user name, which may
            // itself be null.
            get
            {
                if (!string.IsNullOrEmpty(_overwrittenDisplayName))
                {
                    return _overwrittenDisplayName;
                }

                return _linkedUserNameName;
            }
        }

        /// <summary> Before closing stored active page types to favorites file. </summary>
        public ViewType[] SavedViewTypes { get; set; }

        /// <summary>
        /// Does nothing without a display setup. Otherwise it rounds logarithmically for a
        /// logarithmic x axis and linearly over HorizontalDivisions for a linear one.
        /// </summary>
        public void RoundFrequencyScale(ref double dStart, ref double dEnd)
        {
            if (_displaySetup == null)
            {
                return;
            }

            bool isLogState = _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Logarithmic;

            if (isLogState)
            {
                Calculations.RoundLogarthmicScale(ref dStart, ref dEnd);
            }
            else
            {
                Calculations.RoundLinearScale(ref dStart, ref dEnd, HorizontalDivisions, true);
            }
        }

        /// <summary>
        /// Rounds the y range: logarithmically for a logarithmic axis, otherwise through NiceScale
        /// over VerticalDivisions.
        /// </summary>
        public void RoundScale(ref double dStart, ref double dEnd)
        {
            if (_displaySetup == null)
            {
                return;
            }

            bool isLogState = _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Logarithmic;

            if (isLogState)
            {
                Calculations.RoundLogarthmicScale(ref dStart, ref dEnd);
            }
            else
            {
                // The endpoints are passed so that NiceScale always gets the smaller value first.
                // Its first result returns to the endpoint that was smaller and its last to the
                // larger one, so an inverted range such as 100 to 0 stays inverted.
                if (dStart < dEnd)
                {
                    GetNiceAutoScaleValues(VerticalDivisions, ref dEnd, ref dStart);
                }
                else
                {
                    GetNiceAutoScaleValues(VerticalDivisions, ref dStart, ref dEnd);
                }
            }
        }

        /// <summary>
        /// Keeps only the entries whose first item lies within five units before removeAfter, both
        /// ends included. For example, removeAfter 20 keeps items from 15 to 20 and drops 14.9 and
        /// 20.1. A NaN removeAfter gives an empty list.
        /// </summary>
        internal static List<Tuple<double, double, double>> ClipAverageValues(List<Tuple<double, double, double>> autoFramesAveraging, double removeAfter)
        {
            const double c_BackupToKeepData = 5;
            double cutOffTime = removeAfter - c_BackupToKeepData;
            List<Tuple<double, double, double>> clippedAutoFramesAveraging = new List<Tuple<double, double, double>>();
            if (!double.IsNaN(cutOffTime))
            {
                foreach (Tuple<double, double, double> tuple in autoFramesAveraging)
                {
                    if (tuple.Item1 >= cutOffTime && tuple.Item1 <= removeAfter)
                    {
                        clippedAutoFramesAveraging.Add(tuple);
                    }
                }
            }

            return clippedAutoFramesAveraging;
        }

        /// <summary>
        /// The flag is checked and set inside the lock, so when several calls arrive together only
        /// the first starts a task, and the rest return until that task has cleared the flag.
        /// </summary>
        internal void SubscriptionInformation(int requestedFrameSize, int actualFrameSize)
        {
            lock (m_objDirtyForceLock)
            {
                if (m_bGuard)
                {
                    return;
                }
                m_bGuard = true;

            }

            // The message is shown on a thread-pool task, so the caller is not blocked by the
            // delay or the notification.
            Task task = Task.Factory.StartNew(() => HandleSubscriptionInformation(requestedFrameSize, actualFrameSize));
        }

        internal void HandleSubscriptionInformation(int requestedFrameSize, int actualFrameSize)
        {
            // The 250 ms pause keeps the flag set a little longer, so further calls in that window
            // are dropped too. The flag is cleared only after NotifyUser returns.
            Thread.Sleep(250);
            string message = string.Format(Resources.IDS_FRAMESIZE_MESSAGE, requestedFrameSize, Environment.NewLine, actualFrameSize);
            NotificationManager.NotifyUser(NotificationType.Error, NotifyType.eWarning, Resources.IDS_FRAMESIZE_CAPTION, message, message);

            lock (m_objDirtyForceLock)
            {
                m_bGuard = false;
            }
        }

        /// <summary>
        /// Reads _displaySetup without a null check, unlike RoundFrequencyScale, so the display
        /// setup must be set before this is used.
        /// </summary>
        public bool IsLogXScale { get { return _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Logarithmic; } }

        internal override double DisplayedStartTime
        {
            get
            {
                return base.DisplayedStartTime;
            }
            set
            {
                base.DisplayedStartTime = value;
            }
        }

        internal override void UnhookAbstract()
        {
        }

        internal override void HookAbstract()
        {
        }

        internal override void SetFrameSizeAbstract(int value)
        {
            _spectralSetup?.UpdateAveragingSetup(false);
        }

        private void Unhook()
        {
            _spectralSetup.UnhookPropertyChanged(OnSpectralSetupChanged);

            _displaySetup?.YScale.UnhookPropertyChanged(OnYScaleChanged);
        }


        /// <summary>
        /// Raised when the y axis averaging list has to be cleared.
        /// </summary>
        public event EventHandler ClearYAxisStabilityList;

        /// <summary>
        /// Subscribers receive null for both the sender and the event arguments, so they cannot
        /// tell which layout raised the event.
        /// </summary>
        protected void ClearYAxisAveragingList()
        {
            ClearYAxisStabilityList?.Invoke(null, null);
        }

        /// <summary>
        /// Returns false and leaves both values unchanged if either is NaN. If NiceScale returns
        /// fewer than two values, both are also left unchanged, but the result is true.
        /// </summary>
        private bool GetNiceAutoScaleValues(int nDivisions, ref double dFrom, ref double dTo)
        {
            if (double.IsNaN(dFrom) || double.IsNaN(dTo))
            {
                return false;
            }

            // calculate nice scale start to end
            int octavesDummy;
            double[] values = NiceScale.Make(dTo, dFrom, nDivisions, out octavesDummy);
            if (values.Length < 2)
            {
                return true;
            }

            // The first scale value goes to dTo and the last to dFrom; RoundScale relies on this
            // mapping when it swaps its arguments.
            dTo = values[0];
            dFrom = values[values.Length - 1];

            return true;
        }

        /// <summary>
        /// Pages that are not SpectralPageDataModel are skipped.
        /// </summary>
        public void ResetAverageAndClearCache()
        {
            // Clear traces
            foreach (BasePage page in Pages)
            {
                if (page is SpectralPageDataModel pageData)
                {
                    pageData.ResetAverageAndClearCache();
                }
            }
        }

        /// <summary>
        /// Only a change of axis style clears the averaging list; other y-scale changes are
        /// ignored.
        /// </summary>
        private void OnYScaleChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                    ClearYAxisAveragingList();
                    break;
            }
        }

        /// <summary>
        /// A change of spectrum type or window type clears the averaging list.
        /// </summary>
        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SpectrumType":
                case "WindowType":
                    ClearYAxisAveragingList();
                    break;
            }
        }

        /// <summary>
        /// With averaging enabled, the averaging start time is returned unchanged. Otherwise the
        /// start steps back by one frame less its overlap and is held at the start limit. For
        /// example, 1000 Hz and 1024 samples give 1.024 s; with overlap 0.5 the step is 0.512, so
        /// StartTime 10 gives 9.488, and StartTime 0.3 with a limit of 0 gives 0.
        /// </summary>
        public override double GetPreviousStartTime()
        {
            if (_spectralSetup?.AveragingEnabled ?? false)
            {
                return _spectralSetup.Averaging_StartTime;
            }
            double timeLimit = StartTimeLimit;

            if (double.IsNaN(timeLimit))
            {
                return double.NaN;
            }

            BaseTrace dataModel = GetActiveTrace();
            if (dataModel == null)
            {
                return double.NaN;
            }

            double duration = GetFrameDuration();
            if (double.IsNaN(duration))
            {
                return double.NaN;
            }

            double overlap = GetOverlap();
            return Math.Max(timeLimit, StartTime - duration * (1 - overlap));
        }

        /// <summary>
        /// Only refreshes the averaging setup when averaging is enabled; otherwise nothing happens
        /// here.
        /// </summary>
        public override void SetFramePrevious()
        {
            if (_spectralSetup?.AveragingEnabled ?? false)
            {
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }

        /// <summary>
        /// With averaging enabled, moves the averaging start to the given time and rebuilds;
        /// otherwise the call has no effect.
        /// </summary>
        public override void SetFrameHome(double start)
        {
            if (_spectralSetup?.AveragingEnabled ?? false)
            {
                _spectralSetup.Averaging_StartTime = start;
                _spectralSetup.UpdateAveragingSetup(true);
            }
        }
        /// <summary>
        /// Traces are validated first. The averaging start is reset to StartTime only when the
        /// active trace has different free and tracking cursor types.
        /// </summary>
        internal override void SetOngoingRecordingAbstract(bool ongoingrecording)
        {
            if (_spectralSetup == null)
            {
                return;
            }
            ValidateTraces();
            if (UpdateOnAcqChanged)
            {
                _spectralSetup.UpdateAndResetAverageStartTime(StartTime);
            }
        }

        /// <summary>
        /// During a recording, dual-rate signals are found from the acquisition settings; otherwise
        /// they are found from the sample rates stored in each trace. The matching traces are
        /// disabled.
        /// </summary>
        public void ValidateTraces()
        {
            if (DualRateAllowed)
            {
                return;
            }

            ICollection<IWPFBaseTrace> dualRateTraces = null;
            if (_ongoingRecording)
            {
                dualRateTraces = CheckForDualRateSettings();
            }
            else
            {
                dualRateTraces = CheckForDualRateData();
            }

            DisableTraces(dualRateTraces);
        }

        private ICollection<IWPFBaseTrace> CheckForDualRateSettings()
        {
            List<IWPFBaseTrace> dualRateTraces = new List<IWPFBaseTrace>();
            CtrlAcquisitionSystem acq = CtrlAcquisitionSystemFactory.Create();
            CtrlDataStorageMode mode = acq.AcquisitionSetup.DataStorageMode;
            // Outside decimated continuous storage, no trace is treated as dual-rate and the list
            // comes back empty.
            if (mode != CtrlDataStorageMode.DecimatedContinuousStorage)
            {
                return dualRateTraces;
            }

            var enumerator = acq.Groups.GetEnumerator();
            List<CtrlGroup> dualGroups = new List<CtrlGroup>();
            while (enumerator.MoveNext())
            {
                CtrlGroup gr = enumerator.Current as CtrlGroup;
                // A group counts as dual-rate when its low and high sampling frequencies differ;
                // all channels of all its recorders are collected by data source name.
                if (gr.LowSamplingFrequency != gr.HighSamplingFrequency)
                {
                    dualGroups.Add(gr);
                }
            }

            HashSet<string> dualSignals = new HashSet<string>();

            foreach (CtrlGroup gr in dualGroups)
            {
                foreach (CtrlRecorder rec in gr.Recorders)
                {
                    foreach (var channel in rec.Channels)
                    {
                        dualSignals.Add(channel.DataSourceName);
                    }
                }
            }

            IEnumerable<IWPFBaseTrace> traces = Traces;
            foreach (IWPFBaseTrace wpfTrace in traces)
            {
                // A trace matches when its pool entry equals one of the collected data source
                // names.
                if (dualSignals.Contains(wpfTrace.PoolEntry))
                {
                    dualRateTraces.Add(wpfTrace);
                }
            }

            return dualRateTraces;
        }

        /// <summary>
        /// A trace counts as dual-rate when it reports more than one sample rate.
        /// </summary>
        private ICollection<IWPFBaseTrace> CheckForDualRateData()
        {
            List<IWPFBaseTrace> dualRateTraces = new List<IWPFBaseTrace>();
            foreach (IWPFBaseTrace trace in Traces)
            {

                if (trace.GetSampleRates().Count > 1)
                {
                    dualRateTraces.Add(trace);
                }
            }
            return dualRateTraces;
        }

        /// <summary>
        /// Each trace is set explicitly, so traces left out of the list are re-enabled as well as
        /// the listed ones disabled.
        /// </summary>
        private void DisableTraces(ICollection<IWPFBaseTrace> traces)
        {
            foreach (IWPFBaseTrace trace in Traces)
            {
                trace.Enabled = !traces.Contains(trace);
            }
        }


        /// <summary>
        /// Same rule as SetOngoingRecordingAbstract, without validating the traces.
        /// </summary>
        internal override void SetTrackNewestDataAbstract(bool track)
        {
            if (_spectralSetup == null)
            {
                return;
            }
            if (UpdateOnAcqChanged)
            {
                _spectralSetup.UpdateAndResetAverageStartTime(StartTime);
            }
        }

        public CursorType CurrentCursorType
        {
            get
            {
                // Returns Disabled when there is no active trace or when the active trace is not a
                // spectral display trace.
                if (!(ActiveTrace is ISpectralDisplayTrace trace))
                {
                    return CursorType.Disabled;
                }

                // The tracking cursor is used only when both Armed and Ongoing are set; Armed
                // alone falls back to the free cursor.
                if ((LiveState & (LiveStateType.Armed | LiveStateType.Ongoing)) == (LiveStateType.Armed | LiveStateType.Ongoing))
                {
                    // track cursor
                    return trace.TrackingCursorType;
                }
                // free cursor
                return trace.FreeCursorType;
            }
        }

        /// <summary>
        /// True only when the active spectral trace has different free and tracking cursor types,
        /// since only then does a change in acquisition state change the cursor in use.
        /// </summary>
        public bool UpdateOnAcqChanged
        {
            get
            {
                if (!(ActiveTrace is ISpectralDisplayTrace trace))
                {
                    return false;
                }

                if (trace.FreeCursorType == trace.TrackingCursorType)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// The signals start time limit of access
        /// </summary>
        public double StartTimeLimit
        {
            get
            {
                // NaN without an active BaseTrace. In sweep review mode, a sweep start time that
                // is found takes priority over the signal start.
                if (!(ActiveTrace is BaseTrace trace))
                {
                    return double.NaN;
                }

                IDLayout itfLayout = LinkedDisplayLayout;
                if (itfLayout != null && itfLayout.ReviewMode == ReviewModeType.SweepInfo)
                {
                    double dStartTime = double.NaN;
                    double dEndTime = double.NaN;

                    GetSweepTimes(itfLayout.SweepID, trace.LinkedTrace, ref dStartTime, ref dEndTime);

                    if (!double.IsNaN(dStartTime))
                    {
                        return dStartTime;
                    }
                }

                return ActiveTrace.GetSignalStartTime();
            }
        }

        /// <summary>
        /// The signals end time limit of access
        /// </summary>
        public double EndTimeLimit
        {
            // NaN when the sample rate is unknown or there is no active BaseTrace. In sweep review
            // mode, a sweep end time that is found takes priority over the signal end.
            get
            {
                if (double.IsNaN(SampleRate))
                {
                    return double.NaN;
                }

                if (!(ActiveTrace is BaseTrace trace))
                {
                    return double.NaN;
                }

                IDLayout itfLayout = LinkedDisplayLayout;
                if (itfLayout != null && itfLayout.ReviewMode == ReviewModeType.SweepInfo)
                {
                    double dStartTime = double.NaN;
                    double dEndTime = double.NaN;

                    GetSweepTimes(itfLayout.SweepID, trace.LinkedTrace, ref dStartTime, ref dEndTime);

                    if (!double.IsNaN(dEndTime))
                    {
                        return dEndTime;
                    }
                }

                return trace.SignalEndTime;
            }
        }

        /// <summary>
        /// Walks from trace to data source to sweeps, stopping at the first null. The ref values
        /// are left as they were when no sweep is found, so callers seed them with NaN to detect
        /// this.
        /// </summary>
        private void GetSweepTimes(int nSweepID, IDTrace itfTrace, ref double dStartTime, ref double dEndTime)
        {
            IDTraceProp traceProp = null;
            if (itfTrace != null)
            {
                traceProp = itfTrace.TraceProp;
            }

            IDataSrc dataSrc = null;
            if (traceProp != null)
            {
                dataSrc = traceProp.DataSrc;
            }

            IDataSweeps dataSweeps = null;
            if (dataSrc != null)
            {
                dataSweeps = dataSrc.Sweeps;
            }

            IDataSweep sweep = null;
            if (dataSweeps != null && dataSweeps.Count >= nSweepID)
            {
                sweep = dataSweeps[nSweepID];
            }

            if (sweep != null)
            {
                dStartTime = sweep.StartTime;
                dEndTime = sweep.EndTime;
            }
        }

        /// <summary>
        /// Frame length in time: FrameSize samples divided by SampleRate. For example, 4096 samples
        /// at 48000 Hz give about 0.0853.
        /// </summary>
        internal double GetFrameDuration()
        {
            if (double.IsNaN(SampleRate))
            {
                return double.NaN;
            }

            return (1 / SampleRate) * FrameSize;
        }

        public double FrameDuration
        {
            get
            {
                double duration = GetFrameDuration();
                if (double.IsNaN(duration))
                {
                    return double.NaN;
                }

                return duration;
            }
        }

        /// <summary>
        /// Both explicit interface members return null when the active trace is not a spectral
        /// display trace.
        /// </summary>
        ISpectralDisplayTrace IActiveTraceProvider.ActiveTrace
        {
            get
            {
                return ActiveTrace as ISpectralDisplayTrace;
            }
        }

        ISpectralDisplayTrace IActiveTraceAndTimeSourceProvider.ActiveTrace
        {
            get
            {
                return ActiveTrace as ISpectralDisplayTrace;
            }
        }


        /// <summary>
        /// Every restriction level other than Read_Only counts as read-write.
        /// </summary>
        bool ISpectralDisplayLayout.IsReadWrite
        {
            get
            {
                return (Restrictions != RestrictionsType.Read_Only);
            }
        }
        /// <summary>
        /// NaN input gives FloatingPoint.InvalidValue instead of a converted time.
        /// </summary>
        string IActiveTraceAndTimeSourceProvider.TimeToString(double timeInSeconds, int sigDigits)
        {
            string result = FloatingPoint.InvalidValue;
            if (!double.IsNaN(timeInSeconds))
            {
                result = DisplayHelper.ConvertDisplayTimeToString(LinkedDisplayObject, timeInSeconds, sigDigits);
            }

            return result;
        }

        internal BaseTrace GetActiveTrace()
        {
            return ActiveTrace as BaseTrace;
        }
        internal delegate void TwoInt(int i1, int i2);

        /// <summary>
        /// Overlap is 0 when there is no spectral setup or the averaging mode is exactly avFreeze,
        /// so GetPreviousStartTime then steps back a full frame.
        /// </summary>
        public double GetOverlap()
        {
            if ((_spectralSetup?.Averaging ?? CtrlAveragingType.avFreeze) == CtrlAveragingType.avFreeze)
            {
                return 0.0;
            }

            return _spectralSetup.Averaging_Overlap;
        }

        /// <summary>
        /// These cursor properties only return values restored by the deserialization constructor;
        /// no shown code changes them afterwards.
        /// </summary>
        [Obsolete]
        public ObservableCollection<ISpectralDisplayCursor> HorizontalCursors
        {
            get { return _horizontalCursors; }
        }

        [Obsolete]
        public ObservableCollection<ISpectralDisplayCursor> VerticalCursors
        {
            get { return _verticalCursors; }
        }

        [Obsolete]
        public bool HorizontalCursorsVisible
        {
            get { return _horizontalCursorsVisible; }
        }

        [Obsolete]
        public bool VerticalCursorsVisible
        {
            get { return _verticalCursorsVisible; }
        }

        [Obsolete]
        public bool LinkedCursors
        {
            get { return _linkedCursors; }
        }
    }
}
