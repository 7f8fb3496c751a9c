/*
 * Wraps a spectral display layout for WPF binding. Most display settings (grid, control bar,
 * style, font, layout ID, live behaviour, recording) pass straight through to the layout. The
 * layout's property-change events are relayed under this class's own property names. The layout's
 * pages are wrapped lazily in a PageCollection the first time Pages is read. From then on, added
 * or removed pages refresh the page-button state, and the layout's active page is mapped to the
 * page view model with the same name. The previous and next commands cycle through a snapshot of
 * the pages and write the chosen page back to the layout. Layout progress is clamped to whole
 * percent and decides whether the stop button is enabled.
 */
using System;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Drawing;
using Perception.Controls.Generic;
using Perception.Interfaces;
using Perception.Interfaces.Components;

using System.Windows.Input;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Core.Extensions;
using Perception.SpectralDisplay.Data.Properties;
using System.Windows.Data;

namespace Perception.SpectralDisplay.Data
{
    public class BaseVisualizationViewModel: PropertyChanged, IVisualizationViewModel
    {
        /// <summary>
        /// The layout passed in must also implement IWPFBaselayout. Nearly every member casts to
        /// that interface before reading or writing through it.
        /// </summary>
        private readonly ISpectralDisplayLayout _baseLayout;
        private readonly BitmapToBitmapSourceConverter _bitmapConverter = new BitmapToBitmapSourceConverter();
        private object _lock = new object();
        /// <summary>
        /// The cached page view model. It is set either by the ActivePage setter or by
        /// OnActivePageChanged, which resolves the layout's active page by name.
        /// </summary>
        private IPageViewModel _activePage;
        /// <summary>
        /// Null until Pages is first read. It is created together with _readonlyPages, and most
        /// page logic returns early or does nothing while it is null.
        /// </summary>
        private PageCollection _pages;
        private ReadOnlyObservableCollection<IPageViewModel> _readonlyPages;
        private BitmapSource _prevPageImage;
        private BitmapSource _nextPageImage;
        private BasicCommand m_commandPrevPage;
        private BasicCommand m_commandNextPage;
        /// <summary>
        /// Holds the layout's progress as a whole percentage in the range 0..100, not as the raw
        /// fraction reported by the layout.
        /// </summary>
        private double _layoutProgress;
        private BasicCommand m_stopProcessing;
        private bool _isStopBtnEnabled = false;

        public BaseVisualizationViewModel(ISpectralDisplayLayout displayLayout)
        {
            _baseLayout = displayLayout;
            // The same handler is unhooked in DisposeInternal, so the subscription lasts exactly
            // as long as this object is undisposed.
            _baseLayout.HookPropertyChanged(OnBaseLayoutChanged);
        }

        /// <summary>
        /// Releases the layout subscription and, if it was ever created, the page collection along
        /// with its change handler, before the base class disposes.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _baseLayout.UnhookPropertyChanged(OnBaseLayoutChanged);
                // _pages is created only when Pages is first read, so it may still be null here.
                if (_pages != null)
                {
                    _pages.UnhookCollectionChanged(OnPagesChanged);
                    _pages.Dispose();
                    _pages = null;
                }
            }
            
            base.DisposeInternal(disposing);
        }
        
        #region PropertyChanged
        /// <summary>
        /// Translates layout property names into this view model's notifications. Most names are
        /// forwarded unchanged. "Restrictions" refreshes command enablement instead, and
        /// "ActivePage" re-resolves the page view model. Names not listed here are ignored.
        /// </summary>
        private void OnBaseLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GridVisible":
                    NotifyPropertyChanged("GridVisible");
                    break;
                case "ShowControlBar":
                    NotifyPropertyChanged("ShowControlBar");
                    break;
                case "DisplayStyle":
                    NotifyPropertyChanged("DisplayStyle");
                    break;
                case "Restrictions":
                    UpdateCommands();
                    break;
                case "ActivePage":
                    OnActivePageChanged();
                    break;
                case "Font":
                    NotifyPropertyChanged("Font");
                    break;

                case "LayoutID":
                    NotifyPropertyChanged("LayoutID");
                    break;
                case "LayoutProcessProgress":
                    // The cast to int truncates before clamping. A fraction of 0.457 gives 45, 1.2
                    // gives 120 and is clamped to 100, and a negative value becomes 0. The stop
                    // button is enabled only strictly between 0 and 100, so both idle (0) and
                    // finished (100) disable it.
                    var fProg = ((IWPFBaselayout)_baseLayout).LayoutProcessProgress;
                    int iProg = (int)(fProg * 100.0);

                    if (iProg < 0)
                        iProg = 0;
                    if (iProg > 100)
                        iProg = 100;
                    IsStopBtnEnabled = iProg > 0 && iProg < 100;
                    LayoutProcessProgress = iProg;
                    break;
            }
        }

        /// <summary>
        /// Only Add and Remove refresh the page buttons and images. Replace, Move and Reset actions
        /// fall through without any notification.
        /// </summary>
        private void OnPagesChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    UpdatePageSelection();
                    break;
            }
        }
        #endregion

        #region Properties

        public SpectralDisplayLiveBehaviour LiveBehaviour
        {
            get { return ((IWPFBaselayout)_baseLayout).LiveBehaviour; }
            set { ((IWPFBaselayout)_baseLayout).LiveBehaviour = value; }
        }

        /// <summary>
        /// Returns true if ongoing recording.
        /// </summary>
        public bool OngoingRecording
        {
            get { return ((IWPFBaselayout)_baseLayout).OngoingRecording; }
            set { ((IWPFBaselayout)_baseLayout).OngoingRecording = value; }
        }

        /// <summary>
        /// Maps the layout's bool to Visibility. On set, any value other than Visible, including
        /// Hidden, turns the grid off.
        /// </summary>
        public Visibility GridVisible
        {
            get
            {
                if (((IWPFBaselayout)_baseLayout).GridVisible == true)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            set
            {
                if (value == Visibility.Visible)
                    ((IWPFBaselayout)_baseLayout).GridVisible = true;
                else
                    ((IWPFBaselayout)_baseLayout).GridVisible = false;                
            }
        }

        public bool ShowControlBar
        {
            get { return ((IWPFBaselayout)_baseLayout).ShowControlBar; }
            set { ((IWPFBaselayout)_baseLayout).ShowControlBar = value; }
        }

        public SpectrogramDisplayStyle DisplayStyle
        {
            get { return ((IWPFBaselayout)_baseLayout).DisplayStyle; }
            set { ((IWPFBaselayout)_baseLayout).DisplayStyle = value; }
        }
        /// <summary>
        /// Does nothing until Pages has been read and the layout has an active page. The first page
        /// view model whose Name equals the layout's active page name is cached. If none matches,
        /// the previous _activePage is kept, but ActivePage is still announced.
        /// </summary>
        private void OnActivePageChanged()
        {
            if (_pages == null)
                return;

            if (((IWPFBaselayout)_baseLayout).ActivePage == null)
                return;

            var pages = _pages.GetReadOnlyCollection();

            foreach (var page in pages)
            {
                if (page.Name == ((IWPFBaselayout)_baseLayout).ActivePage.Name)
                {
                    _activePage = page;
                    break;
                }
            }

            NotifyPropertyChanged("ActivePage");
        }
        /// <summary>
        /// Raises notifications only. Bindings then re-read the getters, which recompute their
        /// values from the layout's current page count.
        /// </summary>
        private void UpdatePageSelection()
        {
            NotifyPropertyChanged("PageButtonsEnabled");
            NotifyPropertyChanged("NextPageImage");
            NotifyPropertyChanged("PrevPageImage");
        }
        /// <summary>
        /// Only the stop command is refreshed here. The page commands receive IsReadWrite once,
        /// when they are first created.
        /// </summary>
        private void UpdateCommands()
        {
            if (m_stopProcessing != null)
            {
                m_stopProcessing.CanExecute = IsReadWrite;
            }
        }
        /// <summary>
        /// False only when the layout's restrictions are ReadOnly. A null layout counts as
        /// read-write.
        /// </summary>
        public bool IsReadWrite
        {
            get
            {
                var restrictionsLayout = _baseLayout;
                if (restrictionsLayout != null)
                    return restrictionsLayout.Restrictions != RestrictionsType.ReadOnly;

                return true;
            }
        }
        /// <summary>
        /// Setting null does not clear the selection; it re-syncs _activePage from the layout's
        /// active page. Assigning the instance already held returns without notifying. Otherwise
        /// the wrapped page is pushed to the layout before ActivePage is announced.
        /// </summary>
        public IPageViewModel ActivePage
        { 
            get { return _activePage; }
            set { 

                if (value == null)
                { 
                    OnActivePageChanged();
                    return;
                }

                if (_activePage == value)
                    return;

                _activePage = value;

                ((IWPFBaselayout)_baseLayout).ActivePage = _activePage.Page;

                NotifyPropertyChanged("ActivePage");
            }
        }

        public Font Font
        {
            get {return ((IWPFBaselayout)_baseLayout).Font;}
            set { ((IWPFBaselayout)_baseLayout).Font = value; }
        }
        public string LayoutID
        {
            get { return ((IWPFBaselayout)_baseLayout).LayoutID; }
            set { ((IWPFBaselayout)_baseLayout).LayoutID = value; }
        }
        /// <summary>
        /// Returns null while or after disposing. On the first read, it builds the collection and
        /// enables cross-thread binding on the read-only wrapper, using the collection's own
        /// SyncRoot. It then hooks changes and refreshes the page state. _pages must be assigned
        /// before OnActivePageChanged runs, because that method returns early while _pages is null.
        /// </summary>
        public ReadOnlyObservableCollection<IPageViewModel> Pages
        {
            get
            {
                if (IsDisposed || IsDisposing)
                    return null;

                if (_pages == null)
                {
                    _pages = new PageCollection(((IWPFBaselayout)_baseLayout).Pages);
                    _readonlyPages = new ReadOnlyObservableCollection<IPageViewModel>(_pages);
                    BindingOperations.EnableCollectionSynchronization(_readonlyPages, _pages.SyncRoot);
                    _pages.HookCollectionChanged(OnPagesChanged);
                    UpdatePageSelection();
                    OnActivePageChanged();
                }
                return _readonlyPages;
            }
        }

        /// <summary>
        /// Counts the layout's own page list rather than _pages, so it works even before Pages has
        /// been read.
        /// </summary>
        public bool PageButtonsEnabled
        {
            get { return ((IWPFBaselayout)_baseLayout).Pages.Count > 1; }
        }
        /// <summary>
        /// Builds a fresh 16×16 bitmap on every read. The standard arrow is used when there is more
        /// than one page, and the grey arrow otherwise. The icon is disposed once it has been
        /// converted, and _prevPageImage only keeps the most recent result.
        /// </summary>
        public BitmapSource PrevPageImage
        {
            get 
            {
                if (((IWPFBaselayout)_baseLayout).Pages.Count > 1)
                {
                    Icon ToolBar = new Icon(Resources.PageButton_Prv_std, new System.Drawing.Size(16, 16));
                    _prevPageImage = _bitmapConverter.Convert(ToolBar.ToBitmap(), null, null, null) as BitmapSource;
                    ToolBar.Dispose();
                }
                else
                {
                    Icon ToolBar = new Icon(Resources.PageButton_Prv_gry, new System.Drawing.Size(16, 16));
                    _prevPageImage = _bitmapConverter.Convert(ToolBar.ToBitmap(), null, null, null) as BitmapSource;
                    ToolBar.Dispose();
                }
                return _prevPageImage; 
            }
        }
        /// <summary>
        /// Works the same way as PrevPageImage, using the next-page arrow resources.
        /// </summary>
        public BitmapSource NextPageImage
        {
            get 
            {
                if (((IWPFBaselayout)_baseLayout).Pages.Count > 1)
                {
                    Icon ToolBar = new Icon(Resources.PageButton_Nxt_std, new System.Drawing.Size(16, 16));
                    _nextPageImage = _bitmapConverter.Convert(ToolBar.ToBitmap(), null, null, null) as BitmapSource;
                    ToolBar.Dispose(); 
                }
                else
                {
                    Icon ToolBar = new Icon(Resources.PageButton_Nxt_gry, new System.Drawing.Size(16, 16));
                    _nextPageImage = _bitmapConverter.Convert(ToolBar.ToBitmap(), null, null, null) as BitmapSource;
                    ToolBar.Dispose(); 
                }
                return _nextPageImage; 
            }
        }
        /// <summary>
        /// Created on first access. The command's CanExecute is fixed to the IsReadWrite value at
        /// that moment.
        /// </summary>
        public ICommand CommandPrevPage
        {
            get { return m_commandPrevPage ?? (m_commandPrevPage = new BasicCommand(PreviousPage, IsReadWrite)); }
        }

        public ICommand CommandNextPage
        {
            get { return m_commandNextPage ?? (m_commandNextPage = new BasicCommand(NextPage, IsReadWrite)); }
        }

        /// <summary>
        /// Searches a snapshot by name for the active page's index. If the page is not found, the
        /// index stays 0 and so wraps to the last page. With three pages, index 0 becomes 2 and
        /// index 2 becomes 1.
        /// </summary>
        private void PreviousPage()
        {
            var pages = _pages.GetReadOnlyCollection();
            int activeIndex = 0;
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i].Name == ActivePage?.Name)
                {
                    activeIndex = i;
                    break;
                }
            }
            if (activeIndex == 0)
                activeIndex = pages.Count - 1;
            else
                activeIndex--;

            ActivePage = pages[activeIndex];
        }
        /// <summary>
        /// With three pages, index 1 becomes 2 and index 2 becomes 0. If no name matches, the loop
        /// leaves the index at 3, which also yields 0.
        /// </summary>
        private void NextPage()
        {
            var pages = _pages.GetReadOnlyCollection();
            int activeIndex = 0;
            for (activeIndex = 0; activeIndex < pages.Count; activeIndex++)
            {
                if (pages[activeIndex].Name == ActivePage?.Name)
                {
                    break;
                }
            }
            // Wraps from the last page to the first. If the active page is not found, the loop
            // ends at pages.Count and also wraps to the first.
            if (activeIndex >= pages.Count - 1)
                activeIndex = 0;
            else
                activeIndex++;

            ActivePage = pages[activeIndex];
        }
        /// <summary>
        /// layout process process. (loading progress)
        /// ActivePage.LayoutProcessProgress.
        /// </summary>
        public double LayoutProcessProgress
        {
            get { return _layoutProgress; }
            set
            {
                // The equality guard keeps repeated identical progress updates from re-notifying
                // bindings.
                if (_layoutProgress == value)
                    return;
                _layoutProgress = value;
                NotifyPropertyChanged("LayoutProcessProgress");
            }
        }
        public ICommand StopProcessing
        {
            get { return m_stopProcessing ?? (m_stopProcessing = new BasicCommand(_StopProcessing, IsReadWrite)); }
        }
        /// <summary>
        /// Requests a stop only by setting the layout's StopProcessing flag. Nothing here waits
        /// for, or resets, that flag.
        /// </summary>
        private void _StopProcessing()
        {
            ((IWPFBaselayout)_baseLayout).StopProcessing = true;
        }
        /// <summary>
        /// Raises a notification only when the value actually changes. It is written from the
        /// progress handler.
        /// </summary>
        public bool IsStopBtnEnabled
        {
            get { return _isStopBtnEnabled; }
            set
            {
                if (_isStopBtnEnabled == value)
                    return;
                _isStopBtnEnabled = value;
                NotifyPropertyChanged("IsStopBtnEnabled");
            }
        }
        #endregion Properties
    }
}
