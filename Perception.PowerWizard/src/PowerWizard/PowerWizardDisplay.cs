/*
 * Hosts a time-chart display inside a WinForms user control, sets it up for live scrolling with no
 * header, cursors or review tools, and rebuilds its pages, panes and traces from a list of
 * trace-name lists. Started, Stopped and SetupDisplayTraces share _started and _addingTraces under
 * _lock. This way acquisition returns to real time only after a trace rebuild finishes, and only
 * if a start has been signalled. Layout property setup and time resets run on unawaited MTA tasks,
 * while the display itself is created through InvokeOnUI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Perception.Axos;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Controls.Engine;
using Perception.Core.Diagnostics;
using Perception.Win32;
using TimeDisplayLib;
using TimeView;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard;

/// <summary>
/// PowerWizardDisplay.cs
/// Simple wrapper around display component with configurable layout.
/// </summary>
internal partial class PowerWizardDisplay : UserControl
{
    /// <summary>
    /// Guards only the _started and _addingTraces flags; calls on the display itself run outside
    /// the lock.
    /// </summary>
    private readonly object _lock = new();
    private Display _display;
    private ITimeDisplay _timeDisplay;
    private DLayout _layout;
    /// <summary>
    /// Time view captured during setup; zooming and time resets do nothing while it is null.
    /// </summary>
    private IDView _activeView;
    private bool _started;
    /// <summary>
    /// True while SetupDisplayTraces is rebuilding, so Started and Stopped only record the
    /// requested state and leave acquisition alone.
    /// </summary>
    private bool _addingTraces;
    private IContainer components;

    public PowerWizardDisplay()
    {
        InitializeComponent();
        SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        // Resizing does not force a full repaint, since the docked display fills the whole
        // control.
        SetStyle(ControlStyles.ResizeRedraw, false);
        InitUI();
        // Releases the hosted display on disposal, separately from the designer components
        // released in Dispose.
        Disposed += OnDisposed;
    }

    private void OnDisposed(object sender, EventArgs e)
    {
        if (_timeDisplay != null)
        {
            _timeDisplay = null;
        }
        if (_display != null)
        {
            _display.Dispose();
            _display = null;
        }
    }

    /// <summary>
    /// In design mode no display is created, so _display, _timeDisplay, _layout and _activeView
    /// stay null and every member that checks them returns early.
    /// </summary>
    private void InitUI()
    {
        this.InvokeOnUI(() =>
        {
            // Don't add a display if in design mode
            if (!DesignMode)
            {
                _display = new Display();
                _display.HeaderVisible = false;
                _display.CursorWindowShowing = false;
                _display.Restrictions = RestrictionsType.None;
                _display.ReviewType = ReviewModeType.None;
                _display.SingleView = false;
                _display.StatisticsWindowShowing = false;
                _display.Dock = DockStyle.Fill;
                Controls.Add(_display);
                // The ITimeDisplay form of the COM interface carries the layout and view settings;
                // if the cast gives null, only the Display-level settings apply and no view is
                // captured.
                _timeDisplay = _display.ComInterface as ITimeDisplay;
                if (_timeDisplay != null)
                {
                    _layout = _timeDisplay.Layout;
                    if (_layout != null)
                    {
                        _layout.LiveDisplayMode = LiveDisplayMode.DynamicScroll;
                    }
                    _timeDisplay.SingleView = true;
                    _timeDisplay.ShowCursorValues = false;
                    _timeDisplay.ShowPageSelect = false;
                    _timeDisplay.ShowReplayControls = false;
                    _timeDisplay.ShowTimeScaleIndicator = false;
                    _timeDisplay.ReviewType = ReviewModeType.None;
                    _timeDisplay.SwitchViews(DisplayModeType.Time);
                    _timeDisplay.AcquisitionState = AcquisitionState.Stop;
                    // Runs on an MTA task that is not awaited, so it may finish after the lines
                    // below it.
                    Task.Factory.StartNewInMta(() =>
                    {
                        InitLayoutProperties();
                    });
                    _display.AcquisitionView = AcquisitionView.Data_xYxY;
                    _timeDisplay.GetView(DisplayModeType.Time, out _activeView);
                }
                // Disabled so the user cannot act on the chart directly; it is driven only through
                // this class.
                _display.Enabled = false;
            }

        });
    }

    /// <summary>
    /// Sets single-shot triggering and synchronous fetching, hides cursors, events and active-trace
    /// marking, then applies the fixed colours; returns at once if no layout was obtained.
    /// </summary>
    private void InitLayoutProperties()
    {
        if (_layout == null)
        {
            return;
        }

        _layout.LiveTriggerMode = LiveTriggerModeType.SingleShot;
        _layout.FetchDataSynchronous = true;
        _layout.Cursors.Visible = false;
        DLayoutProp lp = _layout.LayoutProp;
        DPageProp pp = lp.PageProp;
        DPaneProp np = lp.PaneProp;
        pp.EventShow = false;
        pp.YAnnoCursorMode = YAnnoCursorModeType.None;
        _layout.ActiveTraceIndication = ActiveTraceIndicationMode.None;
        SetColors(_layout);
    }

    internal Display Display => _display;

    /// <summary>
    /// Shows or hides pane grid lines through the shared pane properties; does nothing before a
    /// layout exists.
    /// </summary>
    internal void SetGridVisible(bool visible)
    {
        if (_layout == null)
        {
            return;
        }
        _layout.LayoutProp.PaneProp.GridShow = visible;
    }

    internal void SetDisplayName(string displayName)
    {
        if (_display != null)
        {
            _display.UserName = displayName;
        }
    }

    /// <summary>
    /// Stops acquisition under the lock, then rebuilds outside it so Started or Stopped can still
    /// record state meanwhile. Real-time drawing restarts only if _started is true at the end.
    /// Example: if Started is called mid-rebuild, it sets the flag and returns, and the block below
    /// then switches acquisition on.
    /// </summary>
    internal void SetupDisplayTraces(List<List<string>> panesSetup)
    {
        lock (_lock)
        {
            _addingTraces = true;
            if (_timeDisplay != null)
            {
                _timeDisplay.AcquisitionState = AcquisitionState.Stop;
            }
        }

        SetupDisplayTraces(_layout, panesSetup, _activeView);

        lock (_lock)
        {
            _addingTraces = false;
            if (!_started)
            {
                return;
            }

            if (_timeDisplay != null)
            {
                _timeDisplay.AcquisitionState = AcquisitionState.RealTime;
                _timeDisplay.DrawingVisible = true;
            }
        }
    }

    /// <summary>
    /// Sends ZoomIn or ZoomOut to the active view; the command result is not examined.
    /// </summary>
    internal void ZoomDisplay(bool zoomIn)
    {
        if (_activeView == null)
        {
            return;
        }

        ActionResultType result;
        if (zoomIn)
        {
            _activeView.InvokeCommand(ActionType.ZoomIn, out result);
        }
        else
        {
            _activeView.InvokeCommand(ActionType.ZoomOut, out result);
        }
    }

    /// <summary>
    /// If a rebuild is in progress, SetupDisplayTraces switches to real time when it finishes;
    /// otherwise it is done here.
    /// </summary>
    internal void Started()
    {
        lock (_lock)
        {
            _started = true;
            if (_addingTraces)
            {
                return;
            }
        }

        if (_timeDisplay != null)
        {
            _timeDisplay.AcquisitionState = AcquisitionState.RealTime;
            _timeDisplay.DrawingVisible = true;
        }
    }

    /// <summary>
    /// Mirrors Started: it clears the flag and, unless traces are being rebuilt, stops acquisition
    /// and hides drawing.
    /// </summary>
    internal void Stopped()
    {
        lock (_lock)
        {
            _started = false;
            if (_addingTraces)
            {
                return;
            }
        }

        if (_timeDisplay != null)
        {
            _timeDisplay.AcquisitionState = AcquisitionState.Stop;
            _timeDisplay.DrawingVisible = false;
        }
    }

    internal void ResetDisplayTimes()
    {
        // Unawaited MTA task; exceptions from the view are logged rather than passed to the
        // caller.
        Task.Factory.StartNewInMta(() =>
        {
            try
            {
                if (_activeView == null)
                {
                    return;
                }
                _activeView.GetDisplayTime(out double dt, out double rt);
                // Want to keep current 'width' just reset to 0 position
                double sw = rt - dt;
                _activeView.SetDisplayTime(0, 0 + sw);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        });
    }
    /// <summary>
    /// Deletes every page, adds one page, then adds one pane per non-empty inner list, each holding
    /// one trace per non-empty name. It returns without finishing if the page, the pane collection,
    /// a new pane or its traces come back null.
    /// </summary>
    internal static void SetupDisplayTraces(DLayout layout, List<List<string>> panesSetup, IDView view)
    {
        if (layout == null)
        {
            return;
        }

        DPages layoutPages = layout.Pages;
        // The first page is addressed as index 1 and is deleted repeatedly until none remain.
        while (layoutPages.Count > 0)
        {
            layoutPages[1].Delete();
        }

        DPage layoutPage = layoutPages.AddPage();
        if (layoutPage == null)
        {
            return;
        }

        layoutPage.Activate();
        DPanes panes = layoutPage.Panes;
        if (panes == null)
        {
            return;
        }

        DPageProp pageProp = layoutPage.PageProp;
        // Try and size the labels so any trace name can be shown
        using (Font labelFont = new Font(pageProp.FaceName, pageProp.FontSize, GraphicsUnit.Point))
        {
            // Widest measured label in pixels. The label column is set to at least 100, so a
            // widest name of 80 leaves it at 100 and one of 140 widens it to 140.
            int maxWidth = 0;
            foreach (List<string> pane in panesSetup)
            {
                // Empty inner lists are skipped and produce no pane.
                if (pane.Count <= 0)
                {
                    continue;
                }
                DPane layoutPane = panes.AddPane();
                if (layoutPane == null)
                {
                    return;
                }
                layoutPane.Activate();
                DTraces traces = layoutPane.Traces;
                if (traces == null)
                {
                    return;
                }
                // Add the traces to the pane
                foreach (string traceName in pane)
                {
                    if (string.IsNullOrEmpty(traceName))
                    {
                        continue;
                    }
                    DTrace layoutTrace = null;
                    traces.AddDataSource(out layoutTrace, traceName);
                    if (layoutTrace != null)
                    {
                        DTraceProp traceProp = layoutTrace.TraceProp;
                        if (traceProp != null)
                        {
                            traceProp.ShowZeroLine = true;
                            // Measures the name the trace actually received, in the page font, so
                            // the label column can fit it.
                            int width = TextRenderer.MeasureText(traceProp.Name, labelFont).Width;
                            if (width > maxWidth)
                            {
                                maxWidth = width;
                            }
                        }
                    }
                }
                if (traces.Count > 0)
                {
                    // Makes the pane's first trace, index 1, the active one.
                    traces.ActiveTraceIndex = 1;
                }
            }
            // Set the minimum size for trace labels
            pageProp.YAnnoWidth = Math.Max(100, maxWidth);
        }

        // With at least one pane the first is activated; if every inner list was empty, the layout
        // is initialised instead.
        if (panes.Count > 0)
        {
            panes[1].Activate();
        }
        else
        {
            layout.InitLayout();
        }
        SetDisplayCycleSource(layout, view);
    }

    /// <summary>
    /// Applies the fixed colour scheme, converting each colour to an OLE value because the layout
    /// properties take uint. It also sets cycle-synchronised grids with a grid height of 4 and a
    /// label width of 75, which SetupDisplayTraces later replaces with a width of at least 100.
    /// </summary>
    internal static void SetColors(DLayout layout)
    {
        if (layout == null)
        {
            return;
        }

        DLayoutProp lp = layout.LayoutProp;
        DPageProp pp = lp.PageProp;
        DPaneProp np = lp.PaneProp;
        pp.ForegroundColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_DARK_BLUE);
        pp.BackgroundColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_LIGHT_BLUE);
        pp.PaneSeparatorColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_NAVY_BLUE);
        np.GridColor = (uint)ColorTranslator.ToOle(ColorHelper.SELDAVIK_DARK_BLUE);
        np.GridMode = GridModeType.CycleSync;
        np.GridHeight = 4;
        pp.YAnnoWidth = 75;
    }

    /// <summary>
    /// Disposes only the designer components; the hosted display is released in OnDisposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Applies the control's resources and turns off automatic scaling, so the layout is not
    /// rescaled for the screen's DPI.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(PowerWizardDisplay));
        SuspendLayout();
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.None;
        BackColor = SystemColors.ActiveCaptionText;
        Name = "PowerWizardDisplay";
        ResumeLayout(false);
    }

}
