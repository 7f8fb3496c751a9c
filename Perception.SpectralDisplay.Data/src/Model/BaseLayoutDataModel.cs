/*
 * Defines the serializable abstract spectral layout model. It holds the page collection, its lock
 * and read-only view, the active page, time reference, view and grid settings, colours, font and
 * row/column sizes. The constructors and GetObjectData save and restore these under fixed string
 * keys, reading each with its current value as the default. The ActivePage setter moves change
 * handlers between pages and mirrors the choice to the linked display. Access to the page list is
 * serialized through m_Lock, and WPF bindings share that lock through Pages.
 */
using DevExpress.Mvvm.Native;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Serialization;
using Perception.EngineCommon;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.Serialization;
using Perception.SpectralDisplay.Data;
using Perception.SpectralDisplay.Data.Model;
using Perception.SpectralDisplay.Data.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using TimeView;
using Color = System.Windows.Media.Color;
using Timer = System.Timers.Timer;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Base layout to implement similar functionality for View Model. Needs to be implemented for ILO and DXF seperately.
    /// </summary>
    /// <seealso cref="Perception.Interfaces.IWPFBaselayout" />
    [Serializable]
    public abstract partial class BaseLayoutDataModel : Perception.Core.Property.PropertyChanged,
        IWPFBaselayout,
        ITraceProvider,
        ISerializable
    {
        #region Data Members
        /// <summary>
        ///A Perception Time display
        /// </summary>
        internal DLayout m_itfLinkedDisplayLayout;
        /// <summary>
        /// These strings serve as serialization keys and, in most places, as property-change names.
        /// Renaming a key makes values saved under the old key fall back to their defaults on load.
        /// </summary>
        private const string c_ActiveView = "ActiveView";
        private const string c_GridVisible = "GridVisible";
        private const string c_ShowControlBar = "ShowControlBar";
        /// <summary>
        /// This key stores DisplayStyle.
        /// </summary>
        private const string c_ShowSpectralPane = "ShowSpectralPane";
        private const string c_HorizontalDivisions = "HorizontalDivisions";
        private const string c_VerticalDivisions = "VerticalDivisions";
        private const string c_Font = "Font";
        private const string c_BackColor = "BackColor";
        private const string c_ForeColor = "ForeColor";
        private const string c_GridColor = "GridColor";
        private const string c_LayoutID = "LayoutID";
        private const string c_LayoutProcessProgress = "LayoutProcessProgress";
        private const string c_Pages = "Pages";
        private const string c_FrameSize = "FrameSize";
        private const string c_SampleRate = "SampleRate";
        private const string c_SweepID = "SweepID";
        private const string c_LiveBehaviour = "LiveBehaviour";
        private const string c_TrackNewestData = "TrackNewestData";
        private const string c_LinkedDisplay = "LinkedDisplay";
        private const string c_LeftColumnWidth = "LeftColumnWidth";
        private const string c_RightColumnWidth = "RightColumnWidth";
        private const string c_TopRowHeight = "TopRowHeight";
        private const string c_BottomRowHeight = "BottomRowHeight";
        private const string c_IsDisplayLinked = "IsDisplayLinked";
        /// <summary>
        /// Returned by the row and column getters to collapse a region that the current
        /// DisplayStyle hides. The stored size is kept for when it is shown again.
        /// </summary>
        private static GridLength _zeroSize = new GridLength(0);
        IManager<ISheetComponent> m_Manager;

        #region TimeReference
        /// <summary>
        /// Carries the start time (Time) and span (Duration). StartTime reads and writes through
        /// it, and frame size or sample rate changes update Duration.
        /// </summary>
        private ITimeReference _timeReference;
        #endregion

        public ISpectralFactory Factory { get; set; } = new SpectralDisplayFactory();
        #endregion

        #region Construction, Disposing and Serialization
        /// <summary>
        /// Initializes the <see cref="BaseLayoutDataModel"/> class.
        /// </summary>
        protected BaseLayoutDataModel(ITimeReference timeReference, bool isDisplayLinked)
        {
            // Each instance gets a fresh GUID layout ID, and the time reference's change handler
            // is hooked straight away.
            m_layoutID = Guid.NewGuid().ToString();
            _timeReference = timeReference;
            _isDisplayLinked = isDisplayLinked;

            HookPropertyChanged(_timeReference, OnTimeReferenceChanged);
        }

        /// <summary>
        /// Leaves the time reference unset, so StartTime reads NaN until TimeReference is assigned,
        /// and _isDisplayLinked keeps its default of true.
        /// </summary>
        protected BaseLayoutDataModel()
        {
            m_layoutID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Overrides the dispose interface
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            // The managed path unhooks display events and handlers on the time reference and
            // active page, then unsyncs and disposes all pages. The layout reference is dropped on
            // both paths.
            if (disposing)
            {
                UnhookAbstract();

                UnhookPropertyChanged(_timeReference, OnTimeReferenceChanged);

                UnhookPropertyChanged(m_objActivePage, OnActivePageChanged);

                CleanLayout(true);
            }
            CleanupCOM();
        }

        /// <summary>
        /// Constructor for serialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected BaseLayoutDataModel(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Every value is read with the current field as its default, so a key missing from
            // older data keeps the constructor's default. A new layout ID is replaced by the saved
            // one when present.
            m_ActiveView = SerializationHelper.GetValue<ViewType>(info, c_ActiveView, m_ActiveView);
            m_bGridVisible = SerializationHelper.GetValue(info, c_GridVisible, m_bGridVisible);
            ShowControlBar = SerializationHelper.GetValue(info, c_ShowControlBar, m_bShowControlBar);
            DisplayStyle = SerializationHelper.GetValue(info, c_ShowSpectralPane, DisplayStyle);
            m_nHorizontalDivisions = SerializationHelper.GetValue(info, c_HorizontalDivisions, m_nHorizontalDivisions);
            m_nVerticalDivisions = SerializationHelper.GetValue(info, c_VerticalDivisions, m_nVerticalDivisions);
            m_Font = SerializationHelper.GetValue(info, c_Font, m_Font);
            // Colours are stored as strings and parsed back with Converters.ColorFromString.
            m_BackColor = Converters.ColorFromString(SerializationHelper.GetValue(info, c_BackColor, m_BackColor.ToString()));
            m_ForeColor = Converters.ColorFromString(SerializationHelper.GetValue(info, c_ForeColor, m_ForeColor.ToString()));
            m_GridColor = Converters.ColorFromString(SerializationHelper.GetValue(info, c_GridColor, m_GridColor.ToString()));
            m_layoutID = SerializationHelper.GetValue(info, c_LayoutID, m_layoutID);
            m_dLayoutProcessProgress = SerializationHelper.GetValue(info, c_LayoutProcessProgress, m_dLayoutProcessProgress);
            List<IWPFBasePage> pages = new List<IWPFBasePage>();
            pages = SerializationHelper.GetValue(info, c_Pages, pages);
            // The pages are wrapped in a new concurrent collection built from the deserialized
            // list.
            m_lstPages = new ConcurrentObservableCollection<IWPFBasePage>(pages);

            m_nFrameSize = SerializationHelper.GetValue(info, c_FrameSize, m_nFrameSize);
            m_dLoadedSampleRate = SerializationHelper.GetValue(info, c_SampleRate, m_dLoadedSampleRate);
            m_nSweepId = SerializationHelper.GetValue(info, c_SweepID, m_nSweepId);
            _liveBehaviour = SerializationHelper.GetValue(info, c_LiveBehaviour, _liveBehaviour);
            _trackNewestData = SerializationHelper.GetValue(info, c_TrackNewestData, _trackNewestData);
            // The linked display name is kept separately here, and the link itself is restored
            // later in PostLoad.
            _serializedLinkedDisplayName = SerializationHelper.GetValue(info, c_LinkedDisplay, string.Empty);
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            string gridLength = SerializationHelper.GetValue(info, c_LeftColumnWidth, string.Empty);
            // The grid sizes are stored as invariant strings. An empty or missing value keeps the
            // one-star default.
            if (!string.IsNullOrEmpty(gridLength))
            {
                _leftColumnWidth = (GridLength)gridLengthConverter.ConvertFromInvariantString(gridLength);
            }
            gridLength = SerializationHelper.GetValue(info, c_RightColumnWidth, string.Empty);
            if (!string.IsNullOrEmpty(gridLength))
            {
                _rightColumnWidth = (GridLength)gridLengthConverter.ConvertFromInvariantString(gridLength);
            }
            gridLength = SerializationHelper.GetValue(info, c_TopRowHeight, string.Empty);
            if (!string.IsNullOrEmpty(gridLength))
            {
                _topRowHeight = (GridLength)gridLengthConverter.ConvertFromInvariantString(gridLength);
            }
            gridLength = SerializationHelper.GetValue(info, c_BottomRowHeight, string.Empty);
            if (!string.IsNullOrEmpty(gridLength))
            {
                _bottomRowHeight = (GridLength)gridLengthConverter.ConvertFromInvariantString(gridLength);
            }
            _isDisplayLinked = SerializationHelper.GetValue(info, c_IsDisplayLinked, _isDisplayLinked);
        }

        /// <summary>
        /// Pages are written as a plain list copy. SampleRate writes the effective rate, so a
        /// reload restores it as the fallback loaded rate.
        /// </summary>
        virtual public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_ActiveView, m_ActiveView);
            info.AddValue(c_GridVisible, m_bGridVisible);
            info.AddValue(c_ShowControlBar, m_bShowControlBar);
            info.AddValue(c_HorizontalDivisions, m_nHorizontalDivisions);
            info.AddValue(c_VerticalDivisions, m_nVerticalDivisions);
            info.AddValue(c_Font, m_Font);
            info.AddValue(c_BackColor, m_BackColor.ToString());
            info.AddValue(c_ForeColor, ForeColor.ToString());
            info.AddValue(c_GridColor, m_GridColor.ToString());
            info.AddValue(c_LayoutID, m_layoutID);
            info.AddValue(c_LayoutProcessProgress, m_dLayoutProcessProgress);
            info.AddValue(c_Pages, new List<IWPFBasePage>(m_lstPages));
            info.AddValue(c_FrameSize, m_nFrameSize);
            info.AddValue(c_SampleRate, SampleRate);
            info.AddValue(c_SweepID, m_nSweepId);
            info.AddValue(c_LiveBehaviour, _liveBehaviour);
            info.AddValue(c_TrackNewestData, _trackNewestData);
            info.AddValue(c_LinkedDisplay, LinkedDisplay);
            info.AddValue(c_ShowSpectralPane, DisplayStyle);
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            info.AddValue(c_LeftColumnWidth, gridLengthConverter.ConvertToInvariantString(_leftColumnWidth));
            info.AddValue(c_RightColumnWidth, gridLengthConverter.ConvertToInvariantString(_rightColumnWidth));
            info.AddValue(c_TopRowHeight, gridLengthConverter.ConvertToInvariantString(_topRowHeight));
            info.AddValue(c_BottomRowHeight, gridLengthConverter.ConvertToInvariantString(_bottomRowHeight));
            info.AddValue(c_IsDisplayLinked, _isDisplayLinked);
        }

        #endregion

        #region IWPFBaseLayout

        #region Properties
        private bool _preventUpdates;
        bool IWPFBaselayout.PreventUpdates
        {
            get { return _preventUpdates; }
            set
            {
                if (value == _preventUpdates)
                {
                    return;
                }

                _preventUpdates = value;
                NotifyPropertyChanged("PreventUpdates");
            }
        }

        /// <summary>
        /// Gets/sets the active pane/page
        /// </summary>
        /// 
        private BasePage m_objActivePage;
        public IWPFBasePage ActivePage
        {
            get
            {
                return m_objActivePage;
            }
            // The old page is unhooked and cleaned up before the switch. A non-BasePage value
            // becomes null. Duration is recomputed when the sample rate is known. The new page is
            // hooked so that its ActiveTrace and SampleRateSource changes are passed on. The
            // choice is then mirrored to the linked display.
            set
            {
                if (m_objActivePage == value)
                {
                    // No work to do
                    return;
                }

                // fix for markers missing after changing page
                if (m_objActivePage != null)
                {
                    UnhookPropertyChanged(m_objActivePage, OnActivePageChanged);
                    m_objActivePage.CleanUp();
                }

                m_objActivePage = value as BasePage;

                if (!double.IsNaN(SampleRate))
                {
                    _timeReference.Duration = FrameSize / SampleRate;
                }

                if (m_objActivePage != null)
                {
                    HookPropertyChanged(this.m_objActivePage, OnActivePageChanged);
                }

                NotifyPropertyChanged("ActivePage");
                NotifyPropertyChanged("ActiveTrace");

                SetYtDisplayPage(value);
            }
        }

        /// <summary>
        /// Does nothing without a linked layout or a page, or when the display's active page
        /// already has that name. Otherwise it activates each display page whose name matches.
        /// </summary>
        public void SetYtDisplayPage(IWPFBasePage newActivePage)
        {
            if (LinkedDisplayLayout == null || newActivePage == null ||
                LinkedDisplayLayout.ActivePage?.Name == newActivePage.Name)
            {
                return;
            }

            foreach (DPage page in LinkedDisplayLayout.Pages)
            {
                if (page.Name == newActivePage.Name)
                {
                    page.Activate();
                }
            }
        }

        public virtual ReadOnlyObservableCollection<IWPFBaseTrace> Traces
        {
            get
            {
                return this.ActivePage?.Traces;
            }
        }

        public ITimeReference TimeReference
        {
            get { return _timeReference; }
            set
            {
                if (_timeReference == value)
                {
                    return;
                }

                // The change handler moves from the old reference to the new one, so only the
                // current time reference can raise it.
                UnhookPropertyChanged(_timeReference, OnTimeReferenceChanged);

                _timeReference = value;

                HookPropertyChanged(_timeReference, OnTimeReferenceChanged);
            }
        }
        public double StartTime
        {
            get
            {
                if (this.TimeReference == null)
                {
                    return double.NaN;
                }

                return _timeReference.Time;
            }
            // The derived class is told first, and the value is then stored in the time reference,
            // if one is set.
            set
            {
                SetStartTimeAbstract(value);

                if (_timeReference != null)
                {
                    _timeReference.Time = value;
                }
            }
        }

        double IWPFBaselayout.DisplayedStartTime
        {
            get
            {
                return DisplayedStartTime;
            }
            set
            {
                DisplayedStartTime = value;
            }
        }

        private double _displayedStartTime = double.NaN;
        internal virtual double DisplayedStartTime
        {
            get
            {
                return _displayedStartTime;
            }
            set
            {
                // double.Equals treats NaN as equal to NaN, so setting NaN again raises no
                // notification.
                if (_displayedStartTime.Equals(value))
                {
                    return;
                }

                _displayedStartTime = value;
                NotifyPropertyChanged("DisplayedStartTime");
            }
        }

        private bool _blockFrameCursorUI;
        bool IWPFBaselayout.BlockFrameCursorUI
        {
            get
            {
                return _blockFrameCursorUI;
            }
            set
            {
                if (_blockFrameCursorUI == value)
                {
                    return;
                }

                _blockFrameCursorUI = value;
                NotifyPropertyChanged("BlockFrameCursorUI");
            }
        }

        /// <summary>
        /// SetLinkedDisplay and SyncWithDisplay check this and do nothing when it is false. The
        /// base always returns true.
        /// </summary>
        internal virtual bool IsLicensed
        {
            get
            {
                return true;
            }
        }

        bool IWPFBaselayout.IsLicensed
        {
            get
            {
                return IsLicensed;
            }
        }
        /// <summary>
        /// Sets the fallback rate that SampleRate uses when the active page gives no review rate.
        /// </summary>
        public void SetReloadedSampleRate(double sampleRate)
        {
            m_dLoadedSampleRate = sampleRate;
            NotifyPropertyChanged(c_SampleRate);
        }

        private ViewType m_ActiveView;

        /// <summary>
        /// Gets/sets the active view mode
        /// </summary>
        public ViewType ActiveView
        {
            get
            {
                return m_ActiveView;
            }
            set
            {
                if (m_ActiveView == value)
                {
                    // No work to do
                    return;
                }

                m_ActiveView = value;

                NotifyPropertyChanged(c_ActiveView);
            }
        }

        /// <summary>
        /// Controls grid visible
        /// </summary>
        public bool GridVisible
        {
            get
            {
                return m_bGridVisible;
            }
            set
            {
                if (m_bGridVisible == value)
                {
                    // No work is needed
                    return;
                }

                m_bGridVisible = value;

                NotifyPropertyChanged(c_GridVisible);
            }
        }
        /// <summary>
        /// Get/Set Show Control Bar
        /// </summary>
        public bool ShowControlBar
        {
            get
            {
                return m_bShowControlBar;
            }
            // Notifies on every set, even when the value has not changed.
            set
            {
                m_bShowControlBar = value;

                NotifyPropertyChanged(c_ShowControlBar);
            }
        }

        SpectrogramDisplayStyle displayStyle = SpectrogramDisplayStyle.Narrow;
        public SpectrogramDisplayStyle DisplayStyle
        {
            get
            {
                return displayStyle;
            }
            set
            {
                if (displayStyle != value)
                {
                    displayStyle = value;
                    NotifyPropertyChanged("DisplayStyle");
                }
            }
        }

        private GridLength _leftColumnWidth = new GridLength(1, GridUnitType.Star);
        public GridLength LeftColumnWidth
        {
            get
            {
                return _leftColumnWidth;
            }
            set
            {
                if (_leftColumnWidth != value)
                {
                    _leftColumnWidth = value;
                    NotifyPropertyChanged(c_LeftColumnWidth);
                }
            }
        }

        private GridLength _rightColumnWidth = new GridLength(1, GridUnitType.Star);
        public GridLength RightColumnWidth
        {
            get
            {
                // Hidden as zero width for the TimeAndTDMovie, TDMovieOnly and TimeOnly styles.
                if (DisplayStyle == SpectrogramDisplayStyle.TimeAndTDMovie ||
                    DisplayStyle == SpectrogramDisplayStyle.TDMovieOnly ||
                    DisplayStyle == SpectrogramDisplayStyle.TimeOnly)
                {
                    return _zeroSize;
                }

                return _rightColumnWidth;
            }
            set
            {
                if (_rightColumnWidth != value)
                {
                    _rightColumnWidth = value;
                    NotifyPropertyChanged(c_RightColumnWidth);
                }
            }
        }

        private GridLength _topRowHeight = new GridLength(1, GridUnitType.Star);
        public GridLength TopRowHeight
        {
            get
            {
                return _topRowHeight;
            }
            set
            {
                if (_topRowHeight != value)
                {
                    _topRowHeight = value;
                    NotifyPropertyChanged(c_TopRowHeight);
                }
            }
        }

        private GridLength _bottomRowHeight = new GridLength(1, GridUnitType.Star);
        public GridLength BottomRowHeight
        {
            get
            {
                // Shown only for TimeAndTDMovie and TDMovieOnly, and zero height for every other
                // style.
                if (DisplayStyle == SpectrogramDisplayStyle.TimeAndTDMovie ||
                    DisplayStyle == SpectrogramDisplayStyle.TDMovieOnly)
                {
                    return _bottomRowHeight;
                }

                return _zeroSize;
            }
            set
            {
                if (_bottomRowHeight != value)
                {
                    _bottomRowHeight = value;
                    NotifyPropertyChanged(c_BottomRowHeight);
                }
            }
        }

        private int m_nHorizontalDivisions;
        internal int m_nVerticalDivisions;

        /// <summary>
        /// Controls the major divisions of the spectra display
        /// </summary>
        public int HorizontalDivisions
        {
            get
            {
                // Zero means no local count was set, so the grid size copied from the display's
                // pane properties is returned. That value defaults to 10.
                if (m_nHorizontalDivisions != 0)
                {
                    return m_nHorizontalDivisions;
                }
                else
                {
                    return _panePropHorDivisions;
                }
            }
            set
            {
                // Values below 1 are ignored, so once a count is set the setter cannot bring back
                // the display fallback.
                if (value == m_nHorizontalDivisions || value < 1)
                {
                    // Not a change
                    return;
                }

                m_nHorizontalDivisions = value;
                SetHorDivisionsAbstract(m_nHorizontalDivisions);

                NotifyPropertyChanged(c_HorizontalDivisions);
            }
        }

        /// <summary>
        /// Controls the minor divisions of the spectra display
        /// </summary>
        public int VerticalDivisions
        {
            get
            {
                if (m_nVerticalDivisions != 0)
                {
                    return m_nVerticalDivisions;
                }
                else
                {
                    return _panePropVerDivisions;
                }
            }
            set
            {
                // As for the horizontal count, values below 1 are rejected.
                if (value == m_nVerticalDivisions || value < 1)
                {
                    // Not a change
                    return;
                }

                m_nVerticalDivisions = value;
                SetVerDivisionsAbstract(m_nVerticalDivisions);

                NotifyPropertyChanged(c_VerticalDivisions);
            }
        }

        private Font m_Font = System.Drawing.SystemFonts.DefaultFont;
        private Color m_BackColor = Colors.Black;
        private Color m_ForeColor = Colors.White;
        private Color m_GridColor = Colors.Gray;

        /// <summary>
        /// Gets and sets the font object used by the spectra display
        /// </summary>
        public Font Font
        {
            get
            {
                return m_Font;
            }
            set
            {
                if (m_Font == value)
                {
                    // No work is needed
                    return;
                }

                m_Font = value;

                NotifyPropertyChanged(c_Font);
            }
        }

        /// <summary>
        /// Gets and sets the background color of the spectra display
        /// </summary>
        public Color BackColor
        {
            get
            {
                return m_BackColor;
            }
            set
            {
                if (m_BackColor == value)
                {
                    // No work is needed
                    return;
                }

                m_BackColor = value;

                NotifyPropertyChanged(c_BackColor);
            }
        }

        /// <summary>
        /// Gets and sets the foreground color of the spectra display
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return m_ForeColor;
            }
            set
            {
                if (m_ForeColor == value)
                {
                    // No work is needed
                    return;
                }

                m_ForeColor = value;

                NotifyPropertyChanged(c_ForeColor);
            }
        }

        /// <summary>
        /// Gets and sets the color of the grid of the spectra display
        /// </summary>
        public Color GridColor
        {
            get
            {
                return m_GridColor;
            }
            set
            {
                if (m_GridColor == value)
                {
                    // No work is needed
                    return;
                }

                m_GridColor = value;

                NotifyPropertyChanged(c_GridColor);
            }
        }


        /// <summary>
        /// I use this to map from the state to the Layout.  e.g we can't put the layout object in the state but we can put
        /// the ID.
        /// </summary>
        private string m_layoutID = string.Empty;
        public string LayoutID
        {
            get { return m_layoutID; }
            set
            {
                if (m_layoutID == value)
                {
                    return;
                }
                m_layoutID = value;

                NotifyPropertyChanged(c_LayoutID);
            }
        }

        /// <summary>
        /// A number between 0.0 and 1.0 indicating how much work has been done to process all the data on
        /// the layout.  This property is used to synchronize the UI to the processing.
        /// </summary>
        private double m_dLayoutProcessProgress = 1.0;
        public double LayoutProcessProgress
        {
            get { return m_dLayoutProcessProgress; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Uses a 0-based index. An index out of range returns null.
        /// </summary>
        public IWPFBasePage GetPage(int nIndex)
        {
            lock (m_Lock)
            {
                if (nIndex < 0 || nIndex >= m_lstPages.Count)
                {
                    return null;
                }
                return m_lstPages[nIndex];
            }
        }

        /// <summary>
        /// Returns a snapshot taken under m_Lock, so callers can iterate without the lock while the
        /// live list changes.
        /// </summary>
        internal ReadOnlyCollection<IWPFBasePage> GetPages()
        {
            lock (m_Lock)
            {
                List<IWPFBasePage> list = new List<IWPFBasePage>();
                foreach (IWPFBasePage page in m_lstPages)
                {
                    list.Add(page);
                }

                return new ReadOnlyCollection<IWPFBasePage>(list);
            }
        }

        private bool _stopProcessing;
        public bool StopProcessing
        {
            get
            {
                return _stopProcessing;
            }
            // Works as a one-way latch. Only a change to true is stored and notified, and setting
            // false is ignored.
            set
            {
                if (_stopProcessing == value)
                {
                    return;
                }

                if (value == true)
                {
                    _stopProcessing = value;
                    NotifyPropertyChanged("StopProcessing");
                }
            }
        }

        public ReadOnlyObservableCollection<IWPFBasePage> Pages
        {
            // The read-only wrapper is created once and cached. It is registered with WPF
            // collection synchronization on m_Lock, so bindings read the list under the same lock
            // that writers use. CleanLayout clears the cache, and the next read builds a new
            // wrapper.
            get
            {
                lock (m_Lock)
                {
                    if (m_readPages == null)
                    {
                        m_readPages = new ReadOnlyObservableCollection<IWPFBasePage>(m_lstPages);
                        BindingOperations.EnableCollectionSynchronization(m_readPages, m_Lock);
                    }
                }
                return m_readPages;
            }
        }
        #endregion

        #endregion

        #region Data Members

        /// <summary>
        /// The pages maintained by this class
        /// </summary>
        private readonly ConcurrentObservableCollection<IWPFBasePage> m_lstPages = new ConcurrentObservableCollection<IWPFBasePage>();
        /// <summary>
        /// Guards m_lstPages, the cached wrapper and the progress calculation.
        /// </summary>
        private readonly object m_Lock = new object();
        private ReadOnlyObservableCollection<IWPFBasePage> m_readPages;

        /// <summary>
        /// -1 means no sweep, matching what GetSweepID returns outside dataset-loading review mode.
        /// </summary>
        private int m_nSweepId = -1;
        protected ISpectralDisplaySpectralSetup _spectralSetup;
        protected ISpectralDisplaySetup _displaySetup;
        protected ISpectralDisplayYAxisSetup _yAxisSetup;

        #region Data for Linked Display

        /// <summary>
        /// Holds the name of the linked display. An empty name means no link.
        /// </summary>
        private string _linkedDisplay = string.Empty;
        #endregion Data for Linked Display

        #region Data for Span Tool
        /// <summary>
        /// FrameSize for outputting FFTs
        /// </summary>
        private int m_nFrameSize = 4096;

        /// <summary>
        /// SampleRate of data
        /// </summary>
        private double m_dLoadedSampleRate = double.NaN; // Double to indicate not set

        /// <summary>
        /// These are the fallback division counts, overwritten by SyncProperties from the display's
        /// pane grid width and height.
        /// </summary>
        int _panePropHorDivisions = 10;
        int _panePropVerDivisions = 10;
        #endregion

        #region Data for LayoutProperties
        /// <summary>
        /// True to show the axis grid
        /// </summary>
        private bool m_bGridVisible = true;
        /// <summary>
        /// Flag to show the control bar
        /// </summary>
        private bool m_bShowControlBar = true;

        /// <summary>
        /// When false, only global page, pane and layout properties follow the display. Page, pane
        /// and trace structure events are ignored, and the page list is not rebuilt.
        /// </summary>
        private readonly bool _isDisplayLinked = true;

        #endregion
        #endregion

        #region Timestamps
        /// <summary>
        /// Holds the arguments of one queued display event until ExecuteYtEvents dispatches it.
        /// </summary>
        private struct YtEvent
        {
            public object IDispOrigin;
            public LayoutEventSourceType Source;
            public LayoutEventChangedType Changed;
            public object IDispParam1;
            public object IDispParam2;
            public EventChangedMask LParam3;

            public YtEvent(object iDispOrigin, LayoutEventSourceType source, LayoutEventChangedType changed, object iDispParam1, object iDispParam2, EventChangedMask lParam3)
            {
                IDispOrigin = iDispOrigin;
                Source = source;
                Changed = changed;
                IDispParam1 = iDispParam1;
                IDispParam2 = iDispParam2;
                LParam3 = lParam3;
            }

        }

        [NonSerialized]
        private Timer ytEventTimer;

        /// <summary>
        /// List for YT events as they come in.
        /// </summary>
        private Dictionary<string, YtEvent> _ytEvents = new Dictionary<string, YtEvent>();
        /// <summary>
        /// Guards every read and swap of _ytEvents, both when queuing and when taking a batch.
        /// </summary>
        private object _ytLock = new object();
        #endregion
    }
}
