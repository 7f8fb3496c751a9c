using System.ComponentModel;
using System.Windows.Input;
using Perception.Components;
using Perception.Core.Binding;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Spectrogram.Data.Properties;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Context-menu state for the spectrogram. It forwards settings to the zoom container, axis
    /// setups, cursors interactor and base layout, and re-raises their changes under its own
    /// property names.
    /// </summary>
    public class SpectrogramContextMenuViewModel : PropertyChanged, IContextMenuViewModel
    {
        private readonly ISheetComponent _component;
        private readonly ISheetComponentClose _componentClose;
        private readonly ISheetComponentOptions _componentOptions;
        private readonly IRestrictions _restrictions;
        private readonly ICursorsInteractor _cursors;
        private readonly IWPFBaselayout _baselayout;
        private readonly ICursorsViewModelContainer _cursorsViewModelContainer;
        private readonly ISpectralDisplayXAxisSetup _frequencyAxis;
        private readonly ISpectralDisplayYAxisSetup _levelAxis;
        private ISpectogramZoomContainerViewModel _zoom;
        private ISpectrogramPlotViewModel _spectrogramPlotViewModel;
        private bool _crosshairMode;
        public bool ShowCursorTableEnabled { get; } = true;
        private bool _showCursorTable;
        private bool _setCursorAtPositionEnabled;
        private BasicCommand deleteCommand;
        public event System.EventHandler CursorTableVisibilityChanged;

        public SpectrogramContextMenuViewModel(ISpectralDisplaySetup displaySetup, ISheetComponent component, ISheetComponentClose componentClose, ICursorsViewModelContainer cursorsViewModelContainer, ISheetComponentOptions componentOptions, IRestrictions restrictions, ICursorsInteractor cursors, IWPFBaselayout baselayout, ISpectogramZoomContainerViewModel zoom, ISpectrogramPlotViewModel spectrogramPlotViewModel)
        {
            _component = component;
            _componentClose = componentClose;
            _cursorsViewModelContainer = cursorsViewModelContainer;
            _componentOptions = componentOptions;
            _restrictions = restrictions;
            _cursors = cursors;
            _baselayout = baselayout;
            _zoom = zoom;
            _spectrogramPlotViewModel = spectrogramPlotViewModel;
            // Crosshair state is seeded from the interactor only when it is a
            // SinglePointCursorsInteractor; any other interactor starts with crosshair off.
            _crosshairMode = (_cursors is SinglePointCursorsInteractor) && (_cursors as SinglePointCursorsInteractor).CrosshairMode;

            // Without a display setup both axis fields stay null, so the axis style members below
            // must not be read in that case.
            if (displaySetup != null)
            {
                _frequencyAxis = displaySetup.XScale;
                _levelAxis = displaySetup.YScale;
            }

            HookPropertyChanged(_component as INotifyPropertyChanged, OnComponentChanged);
            HookPropertyChanged(_baselayout, OnLayoutChanged);
            HookPropertyChanged(_restrictions as INotifyPropertyChanged, OnRestrictionsChanged);
            HookPropertyChanged(_componentOptions as INotifyPropertyChanged, OnSheetComponentOptionsChanged);
            HookPropertyChanged(_componentClose as INotifyPropertyChanged, OnSheetComponentCloseChanged);
            HookPropertyChanged(_cursors, OnCursorsChanged);
            HookPropertyChanged(_zoom, OnZoomChanged);
            HookPropertyChanged(_spectrogramPlotViewModel, OnSpectrogramPlotChanged);
            HookPropertyChanged(_frequencyAxis, OnFrequencyAxisChanged);
            HookPropertyChanged(_levelAxis, OnLevelAxisChanged);
        }

        private void OnLevelAxisChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplayYAxisSetup.Style):
                    NotifyPropertyChanged(nameof(IsLevelAxisLogarthmic));
                    NotifyPropertyChanged(nameof(IsLevelAxisLinear));
                    NotifyPropertyChanged(nameof(IsLevelAxisDecibel));
                    NotifyPropertyChanged(nameof(IsLevelAxisWeighted));
                    break;
            }
        }

        private void OnFrequencyAxisChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplayXAxisSetup.Style):
                    NotifyPropertyChanged(nameof(IsFrequencyAxisLogarthmic));
                    NotifyPropertyChanged(nameof(IsFrequencyAxisLinear));
                    break;
            }
        }

        /// <summary>
        /// Subscribed so the hook and unhook pattern stays uniform; no zoom property is re-raised.
        /// </summary>
        private void OnZoomChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        private void OnSpectrogramPlotChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Crosshair and highlight availability both depend on an active trace, and
                // CrosshairMode reads false whenever there is none, so all three are refreshed
                // together.
                case nameof(ISpectrogramPlotViewModel.IsActiveTracePresent):
                    NotifyPropertyChanged(nameof(ShowCrosshairModeEnabled));
                    NotifyPropertyChanged(nameof(HighlightFrameEnabled));
                    NotifyPropertyChanged(nameof(CrosshairMode));
                    break;
                case nameof(ISpectrogramPlotViewModel.IsTransposed):
                    NotifyPropertyChanged(nameof(IsTransposed));
                    break;
                case nameof(ISpectrogramPlotViewModel.IsZoomed):
                    NotifyPropertyChanged(nameof(IsZoomed));
                    break;
            }
        }

        /// <summary>
        /// The zoom handler is hooked in the constructor but not unhooked here.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            base.DisposeInternal(disposing);
            UnhookPropertyChanged(_component as INotifyPropertyChanged, OnComponentChanged);
            UnhookPropertyChanged(_baselayout, OnLayoutChanged);
            UnhookPropertyChanged(_restrictions as INotifyPropertyChanged, OnRestrictionsChanged);
            UnhookPropertyChanged(_componentOptions as INotifyPropertyChanged, OnSheetComponentOptionsChanged);
            UnhookPropertyChanged(_componentClose as INotifyPropertyChanged, OnSheetComponentCloseChanged);
            UnhookPropertyChanged(_cursors, OnCursorsChanged);
            UnhookPropertyChanged(_spectrogramPlotViewModel, OnSpectrogramPlotChanged);
            UnhookPropertyChanged(_frequencyAxis, OnFrequencyAxisChanged);
            UnhookPropertyChanged(_levelAxis, OnLevelAxisChanged);
        }

        private void OnComponentChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISheetComponent.UserName):
                    NotifyPropertyChanged(nameof(DeleteText));
                    break;
            }
        }

        private void OnRestrictionsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change of restriction level can toggle every member gated on it, so each one
                // is re-raised.
                case nameof(IRestrictions.Restrictions):
                    NotifyPropertyChanged(nameof(CloseEnabled));
                    NotifyPropertyChanged(nameof(PropertiesEnabled));
                    NotifyPropertyChanged(nameof(ShowCursorsEnabled));
                    NotifyPropertyChanged(nameof(ShowControlBarEnabled));
                    break;
            }
        }

        #region XYZ
        /// <summary>
        /// Null while no zoom container was supplied, which leaves the menu items without a
        /// command.
        /// </summary>
        public ICommand ZoombackCommand => _zoom?.ZoombackCommand;

        public ICommand UnzoomCommand => _zoom?.UnzoomCommand;

        /// <summary>
        /// Zoom is gated only on the read-only restriction, independent of the zoom state.
        /// </summary>
        public bool ZoombackEnabled
        {
            get => _restrictions.Restrictions != RestrictionsType.ReadOnly;
        }

        public bool UnzoomEnabled
        {
            get => _restrictions.Restrictions != RestrictionsType.ReadOnly;
        }

        public bool IsTransposed
        {
            get => _spectrogramPlotViewModel.IsTransposed;
            set => _spectrogramPlotViewModel.IsTransposed = value;
        }

        #region Y
        /// <summary>
        /// Radio-style group: only a true write changes the style, but all members of the group are
        /// re-raised on every write so the previously checked item updates even before the axis
        /// raises Style.
        /// </summary>
        public bool IsFrequencyAxisLogarthmic
        {
            get => _frequencyAxis.Style == SpectralDisplayXAxisStyle.Logarithmic;
            set
            {
                if (value)
                    _frequencyAxis.Style = SpectralDisplayXAxisStyle.Logarithmic;

                NotifyYScaleProperties();
            }
        }

        public bool IsFrequencyAxisLinear
        {
            get => _frequencyAxis.Style == SpectralDisplayXAxisStyle.Linear;
            set
            {
                if (value)
                    _frequencyAxis.Style = SpectralDisplayXAxisStyle.Linear;

                NotifyYScaleProperties();
            }
        }
        #endregion Y

        #region Z
        public bool IsLevelAxisLogarthmic
        {
            get => _levelAxis.Style == SpectralDisplayYAxisStyle.Log10;
            set
            {
                if (value)
                    _levelAxis.Style = SpectralDisplayYAxisStyle.Log10;

                NotifyZScaleProperties();
            }
        }

        public bool IsLevelAxisLinear
        {
            get => _levelAxis.Style == SpectralDisplayYAxisStyle.Linear;
            set
            {
                if (value)
                    _levelAxis.Style = SpectralDisplayYAxisStyle.Linear;

                NotifyZScaleProperties();
            }
        }

        public bool IsLevelAxisDecibel
        {
            get => _levelAxis.Style == SpectralDisplayYAxisStyle.Decibel;
            set
            {
                if (value)
                    _levelAxis.Style = SpectralDisplayYAxisStyle.Decibel;

                NotifyZScaleProperties();
            }
        }

        public bool IsLevelAxisWeighted
        {
            get => _levelAxis.Style == SpectralDisplayYAxisStyle.Weighted;
            set
            {
                if (value)
                    _levelAxis.Style = SpectralDisplayYAxisStyle.Weighted;

                NotifyZScaleProperties();
            }
        }

        /// <summary>
        /// Re-raises every level-axis style flag; the radio group needs all of them refreshed
        /// whenever one changes.
        /// </summary>
        private void NotifyZScaleProperties()
        {
            NotifyPropertyChanged(nameof(IsLevelAxisLogarthmic));
            NotifyPropertyChanged(nameof(IsLevelAxisLinear));
            NotifyPropertyChanged(nameof(IsLevelAxisDecibel));
            NotifyPropertyChanged(nameof(IsLevelAxisWeighted));
        }

        private void NotifyYScaleProperties()
        {
            NotifyPropertyChanged(nameof(IsFrequencyAxisLogarthmic));
            NotifyPropertyChanged(nameof(IsFrequencyAxisLinear));
        }
        #endregion Z
        #endregion XYZ

        private void OnCursorsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ICursorsInteractor.HorizontalCursorsVisible):
                    NotifyPropertyChanged(nameof(ShowHorizontalCursors));
                    break;
                case nameof(ICursorsInteractor.VerticalCursorsVisible):
                    NotifyPropertyChanged(nameof(ShowVerticalCursors));
                    break;
            }
        }

        public bool ShowCursorsEnabled => _restrictions.Restrictions != RestrictionsType.ReadOnly;

        #region CrosshairMode
        public bool ShowCrosshairModeEnabled
        {
            get
            {
                // Only the concrete SpectrogramPlotViewModel is consulted; any other plot
                // implementation disables the crosshair item.
                var plot = _spectrogramPlotViewModel as SpectrogramPlotViewModel;
                return plot?.IsActiveTracePresent ?? false;
            }
        }

        public bool IsZoomed => _spectrogramPlotViewModel.IsZoomed;

        public bool CrosshairMode
        {
            get
            {
                // Reads false without an active trace, while the stored flag is kept so it returns
                // once a trace is present again.
                if (!ShowCrosshairModeEnabled)
                    return false;
                return _crosshairMode;
            }
            set
            {
                if (_crosshairMode == value)
                    return;
                _crosshairMode = value;
                if (_cursors is SinglePointCursorsInteractor)
                    (_cursors as SinglePointCursorsInteractor).CrosshairMode = value;
                NotifyPropertyChanged(nameof(CrosshairMode));
            }
        }
        #endregion CrosshairMode

        #region HorizontalVertical
        public bool ShowHorizontalCursors
        {
            get
            {
                return _cursors.HorizontalCursorsVisible;
            }
            set
            {
                // Notifies right away, not waiting for the interactor's own change event, which
                // OnCursorsChanged also re-raises.
                _cursors.HorizontalCursorsVisible = value;
                NotifyPropertyChanged(nameof(ShowHorizontalCursors));
            }
        }

        public bool ShowVerticalCursors
        {
            get => _cursors.VerticalCursorsVisible;
            set
            {
                _cursors.VerticalCursorsVisible = value;
                NotifyPropertyChanged(nameof(ShowVerticalCursors));
            }
        }
        #endregion HorizontalVertical

        #region SpectralPane
        public SpectrogramDisplayStyle DisplayStyle
        {
            get => _baselayout.DisplayStyle;
            set => _baselayout.DisplayStyle = value;
        }

        /// <summary>
        /// Pane layout radio group: a false write is ignored, because unchecking comes from
        /// selecting another layout, and each true write refreshes the whole group.
        /// </summary>
        public bool SpectralPaneOff
        {
            get => DisplayStyle == SpectrogramDisplayStyle.Single;
            set
            {
                if (!value)
                    return;

                DisplayStyle = SpectrogramDisplayStyle.Single;
                NotifyDisplayStyleProperties();
            }
        }

        public bool ShowSpectralPaneRight
        {
            get => DisplayStyle == SpectrogramDisplayStyle.HorizontalRight;
            set
            {
                if (!value)
                    return;

                DisplayStyle = SpectrogramDisplayStyle.HorizontalRight;
                NotifyDisplayStyleProperties();
            }
        }

        public bool ShowSpectralPaneBelow
        {
            get => DisplayStyle == SpectrogramDisplayStyle.VerticalDown;
            set
            {
                if (!value)
                    return;

                DisplayStyle = SpectrogramDisplayStyle.VerticalDown;
                NotifyDisplayStyleProperties();
            }
        }

        public bool ShowSpectralPaneLeft
        {
            get => DisplayStyle == SpectrogramDisplayStyle.HorizontalLeft;
            set
            {
                if (!value)
                    return;

                DisplayStyle = SpectrogramDisplayStyle.HorizontalLeft;
                NotifyDisplayStyleProperties();
            }
        }

        public bool ShowSpectralPaneTop
        {
            get => DisplayStyle == SpectrogramDisplayStyle.VerticalUp;
            set
            {
                if (!value)
                    return;

                DisplayStyle = SpectrogramDisplayStyle.VerticalUp;
                NotifyDisplayStyleProperties();
            }
        }

        public void NotifyDisplayStyleProperties()
        {
            NotifyPropertyChanged(nameof(SpectralPaneOff));
            NotifyPropertyChanged(nameof(ShowSpectralPaneTop));
            NotifyPropertyChanged(nameof(ShowSpectralPaneBelow));
            NotifyPropertyChanged(nameof(ShowSpectralPaneRight));
            NotifyPropertyChanged(nameof(ShowSpectralPaneLeft));
        }
        #endregion SpectralPane

        #region Controlbar
        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IWPFBaselayout.ShowControlBar):
                    NotifyPropertyChanged(nameof(ShowControlBar));
                    break;
                // A layout change made elsewhere refreshes DisplayStyle and all pane flags,
                // keeping the radio group in step with the base layout.
                case nameof(IWPFBaselayout.DisplayStyle):
                    NotifyPropertyChanged(nameof(DisplayStyle));
                    NotifyDisplayStyleProperties();
                    break;
            }
        }

        public bool ShowControlBarEnabled => _restrictions.Restrictions != RestrictionsType.ReadOnly;

        public bool ShowControlBar
        {
            get => _baselayout.ShowControlBar;
            set => _baselayout.ShowControlBar = value;
        }
        #endregion Controlbar

        #region Cursortable
        /// <summary>
        /// Setting this from the UI also raises CursorTableVisibilityChanged so listeners can show
        /// or hide the table.
        /// </summary>
        public bool ShowCursorTable
        {
            get => _showCursorTable;
            set
            {
                _showCursorTable = value;
                NotifyPropertyChanged(nameof(ShowCursorTable));
                CursorTableVisibilityChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the checked state without raising CursorTableVisibilityChanged, for syncing from
        /// the table's actual visibility without feeding the change back.
        /// </summary>
        public void SetShowCursorTableStatus(bool status)
        {
            _showCursorTable = status;
            NotifyPropertyChanged(nameof(ShowCursorTable));
        }
        #endregion Cursortable

        /// <summary>
        /// Position-Dependent Set Cursors
        /// </summary>
        public ICommand SetCursorAtPositionCommand { get => _cursorsViewModelContainer.MoveCursorToMousePosition; }

        /// <summary>
        /// Position-Dependent Set Cursors Status
        /// </summary>
        public bool SetCursorAtPositionEnabled
        {
            get => _setCursorAtPositionEnabled;
            set
            {
                // Notifies only on real changes, avoiding redundant binding refreshes.
                if (_setCursorAtPositionEnabled != value)
                {
                    _setCursorAtPositionEnabled = value;
                    NotifyPropertyChanged(nameof(SetCursorAtPositionEnabled));
                }
            }
        }

        #region CloseDelete
        private void OnSheetComponentCloseChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISheetComponentClose.CloseEnabled):
                    NotifyPropertyChanged(nameof(CloseEnabled));
                    break;
            }
        }

        public bool CloseEnabled => _componentClose.CloseEnabled;

        public string DeleteText
        {
            get
            {
                // The user name is inserted into a localized format string, and the text is
                // refreshed through OnComponentChanged when the name changes.
                return string.Format(Resources.IDS_DELETEME, _component.UserName);
            }
        }

        private ICommand _highlightFrameCommand;
        /// <summary>
        /// The command is created once on first read and reused afterwards.
        /// </summary>
        public ICommand HighlightFrameCommand
        {
            get
            {
                if (_highlightFrameCommand != null)
                    return _highlightFrameCommand;

                return _highlightFrameCommand = new BasicCommand(HightlightFrame, true);
            }
        }

        private void HightlightFrame()
        {
            _spectrogramPlotViewModel.HighlightCurrentFrame();
        }

        public bool HighlightFrameEnabled
        {
            get
            {
                // Same rule as ShowCrosshairModeEnabled: only the concrete plot view model with an
                // active trace enables highlighting.
                var plot = _spectrogramPlotViewModel as SpectrogramPlotViewModel;
                return plot?.IsActiveTracePresent ?? false;
            }
        }
        #endregion CloseDelete

        #region Properties
        private BasicCommand _openPropertiesCommand;

        private void OnSheetComponentOptionsChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISheetComponentOptions.PropertiesEnabled):
                    NotifyPropertyChanged(nameof(PropertiesEnabled));
                    break;
            }
        }

        public bool PropertiesEnabled => _componentOptions.PropertiesEnabled;

        public ICursorsInteractor CursorsInteractor => _cursors;
        #endregion Properties
    }
}
