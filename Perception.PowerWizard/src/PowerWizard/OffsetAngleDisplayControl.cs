/*
 * Hosts a time-view Display for the offset angle routine and builds two pages on it: measured
 * signals and verification, with traces named by a SetupManager. ConfigureDisplay rebuilds the
 * display, adds it to the layout and hooks page changes. Hiding the control unhooks the handler
 * and removes the display, so ConfigureDisplay must run again before each showing. Page switches
 * toggle the matching info control. The result label and header text are set from outside, and the
 * start button is passed on as OnStartRoutineClick.
 */
using AxTimeDisplayLib;
using Perception.Components;
using Perception.PowerWizard.Data;
using Perception.UserKeys;
using System;
using System.Drawing;
using System.Windows.Forms;
using TimeView;

namespace Perception.PowerWizard
{
    public partial class OffsetAngleDisplayControl : UserControl
    {
        /// <summary>
        /// Raised by the start button; this control runs nothing itself, it only forwards the
        /// click.
        /// </summary>
        internal event EventHandler OnStartRoutineClick;

        /// <summary>
        /// Created once and kept, but it is in tableLayoutPanel1 only between ConfigureDisplay and
        /// the next hide.
        /// </summary>
        private readonly Display _display;
        /// <summary>
        /// Set by ConfigureDisplay before DoAutoConfigureOffsetAngleDisplay reads Up1, Up2, Up3 and
        /// Y_Mech from it.
        /// </summary>
        private SetupManager _setupManager;

        public OffsetAngleDisplayControl()
        {
            InitializeComponent();
            _display = new Display
            {
                Name = "displayOffsetAngle",
                ReviewType = ReviewModeType.Freeze,
                AcquisitionView = AcquisitionView.Single,
                HeaderVisible = true,
                PropertiesEnabled = false,
                CloseEnabled = false,
                SingleView = false,
                ComponentVisible = true,
                Restrictions = RestrictionsType.None,
                CursorWindowShowing = false,
                StatisticsWindowShowing = false
            };
        }

        internal Display Display
        {
            get { return _display; }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Undoes what ConfigureDisplay adds, so a later ConfigureDisplay does not hook the
            // handler a second time.
            if (!Visible)
            {
                _display.ActivePageChanged -= _display_ActivePageChanged;
                tableLayoutPanel1.Controls.Remove(_display);
            }
        }

        internal void ConfigureDisplay(SetupManager setupManager)
        {
            Cursor = Cursors.WaitCursor;
            _setupManager = setupManager;
            // The handler is hooked only after configuration, so page changes made while building
            // the display do not toggle the info controls.
            DoAutoConfigureOffsetAngleDisplay();
            tableLayoutPanel1.Controls.Add(_display);
            Cursor = Cursors.Default;
            _display.ActivePageChanged += _display_ActivePageChanged;
        }

        internal void SetOffsetAngleValue(double value)
        {
            // The value gets thousands grouping and exactly three decimals plus a degree sign. For
            // example, 1234.5 becomes "1,234.500°" under an English culture.
            lblOffsetAngle.Text = String.Format(Properties.Resources.IDS_OFFSET_ANGLE_RESULT, String.Format("{0:#,0.000}", value) + "°");
        }

        internal void SetComponentName(string componentName)
        {
            _display.UserName = String.Format(Properties.Resources.IDS_OFFSET_ANGLE_COMPONENT_HEADER, componentName);
        }

        private void _display_ActivePageChanged(object sender, EventArgs e)
        {
            // The active page is matched by the names DoAutoConfigureOffsetAngleDisplay gives it.
            // Any other name, or a null display or page, leaves both info controls as they are.
            if (_display.TimeDisplay?.ActivePage != null)
            {
                if (_display.TimeDisplay.ActivePage.Name == Properties.Resources.IDS_OFFSET_ANGLE_PAGE_MEASURED_SIGNALS)
                {
                    measurementSignalsInfoControl.Visible = true;
                    verificationInfoControl.Visible = false;
                }
                else if (_display.TimeDisplay.ActivePage.Name == Properties.Resources.IDS_OFFSET_ANGLE_PAGE_VERIFICATION)
                {
                    measurementSignalsInfoControl.Visible = false;
                    verificationInfoControl.Visible = true;
                }
            }
        }

        /// <summary>
        /// Starts from a cleared display reset to preference settings in Overlay mode, before any
        /// page or trace is added.
        /// </summary>
        private void PreConfigureGeneralSettingsDisplay(Display display)
        {
            DisplayHelper.ClearDisplay(display);
            DisplayHelper.ResetDisplayToPreferenceSettings(display);
            DisplayHelper.SetViewMode(display, ReviewModeType.Overlay);
        }

        /// <summary>
        /// Runs only when every trace step before it succeeded. It applies the Auto action, then
        /// switches to Freeze, hides cursors and cursor values, and widens the Y annotation to 140.
        /// </summary>
        private void PostConfigureGeneralSettingsDisplay(Display display)
        {
            DisplayHelper.DoAction(display, ActionType.Auto);

            AxTimeDisplay timeDisplay = display.TimeDisplay;
            DLayout layout = timeDisplay.CtlLayout;
            layout.ReviewMode = ReviewModeType.Freeze;
            layout.Cursors.Visible = false;
            DPageProp pageProp = layout.LayoutProp.PageProp;
            pageProp.YAnnoWidth = 140;
            pageProp.YAnnoCursorMode = YAnnoCursorModeType.Rounded;
            timeDisplay.ShowCursorValues = false;
        }

        private void DoAutoConfigureOffsetAngleDisplay()
        {
            AxTimeDisplay timeDisplay = _display.TimeDisplay;
            double start, length;
            // The time window is read before the reset and restored after it, so clearing the
            // display keeps the current time range.
            timeDisplay.TimeController.GetTime(out start, out length);

            PreConfigureGeneralSettingsDisplay(_display);

            timeDisplay.TimeController.SetTime(start, length);
            // These two page names are the ones _display_ActivePageChanged compares against.
            timeDisplay.ActivePage.Name = Properties.Resources.IDS_OFFSET_ANGLE_PAGE_MEASURED_SIGNALS;
            DPage pageVerification = DisplayHelper.AddPage(_display);
            pageVerification.Name = Properties.Resources.IDS_OFFSET_ANGLE_PAGE_VERIFICATION;

            DTrace measuredSignalUp1 = DisplayHelper.AddTrace(_display, 1, 1, _setupManager.Up1);

            // Without Up1 the method stops here, so there are no further panes, no verification
            // page traces and no PostConfigure step.
            if (measuredSignalUp1 == null)
                return;

            measuredSignalUp1.TraceProp.ShowZeroLine = true;
            // Up2, Up3 and Y_Mech each get their own pane. Y_Mech is held to a fixed 360/0 range.
            DPane measuredSignalPaneMethodUp2 = DisplayHelper.AddPane(_display);
            AddTraceToPane(measuredSignalPaneMethodUp2, _setupManager.Up2);
            DPane measuredSignalPaneMethodUp3 = DisplayHelper.AddPane(_display);
            AddTraceToPane(measuredSignalPaneMethodUp3, _setupManager.Up3);
            DPane measuredSignalPaneMethodYMech = DisplayHelper.AddPane(_display);
            DTrace traceYMech = AddTraceToPane(measuredSignalPaneMethodYMech, _setupManager.Y_Mech);
            if (traceYMech != null)
            {
                DisplayHelper.SetTraceFixedRange(traceYMech, 360.0, 0.0);
                traceYMech.TraceProp.FixedScale = true;
            }

            DTrace verificationSignalUp1 = DisplayHelper.AddTrace(_display, 2, 1, _setupManager.Up1);
            verificationSignalUp1.TraceProp.ShowZeroLine = true;
            DPane verificationSignalPane = verificationSignalUp1.Pane;
            AddTraceToPane(verificationSignalPane, _setupManager.Up2);
            AddTraceToPane(verificationSignalPane, _setupManager.Up3);

            // Both formula traces take their scale from the verification Up1 trace, so they share
            // its vertical axis. A missing formula source ends configuration early.
            DTrace tmpx_u_q = AddTraceToPane(verificationSignalPane, "Formula.tmpx_u_q");
            if (tmpx_u_q == null)
                return;
            tmpx_u_q.TraceProp.ScaleType = TraceScaleType.ScaleFromTrace;
            tmpx_u_q.TraceProp.ScaleTrace = verificationSignalUp1;

            DTrace tmpx_u_d = AddTraceToPane(verificationSignalPane, "Formula.tmpx_u_d");
            if (tmpx_u_d == null)
                return;
            tmpx_u_d.TraceProp.ScaleType = TraceScaleType.ScaleFromTrace;
            tmpx_u_d.TraceProp.ScaleTrace = verificationSignalUp1;

            Color backgroundColor = DisplayHelper.GetDisplayBackgroundColor(_display);
            // Only an exact match with Color.Black picks white and yellow. Any other background
            // gets black and red.
            if (backgroundColor == Color.Black)
            {
                DisplayHelper.SetTraceColor(tmpx_u_d, Color.White);
                DisplayHelper.SetTraceColor(tmpx_u_q, Color.Yellow);
            }
            else
            {
                DisplayHelper.SetTraceColor(tmpx_u_d, Color.Black);
                DisplayHelper.SetTraceColor(tmpx_u_q, Color.Red);
            }

            // The pane variable is reused here. This pane, added with argument 2 like the
            // verification trace above, holds Up1 and the compensated mechanical angle formula.
            measuredSignalPaneMethodUp2 = DisplayHelper.AddPane(_display, 2);
            DTrace measuredSignalUp1AV0 = AddTraceToPane(measuredSignalPaneMethodUp2, _setupManager.Up1);
            measuredSignalUp1AV0.TraceProp.ShowZeroLine = true;
            DTrace traceGammaMech = AddTraceToPane(measuredSignalPaneMethodUp2, "Formula.tmpx_γ_mech_comp");

            if (traceGammaMech == null)
                return;

            // Drawn in red with a fixed 360/0 range, matching the Y_Mech trace.
            DisplayHelper.SetTraceColor(traceGammaMech, Color.Red);
            DisplayHelper.SetTraceFixedRange(traceGammaMech, 360.0, 0.0);
            traceGammaMech.TraceProp.FixedScale = true;

            PostConfigureGeneralSettingsDisplay(_display);
        }

        private void btnStartRoutine_Click(object sender, EventArgs e)
        {
            OnStartRoutineClick?.Invoke(this, e);
        }

        /// <summary>
        /// Returns null when the data source cannot be added, and callers that go on configuring
        /// the trace check for this. The zero line defaults to on for every caller here.
        /// </summary>
        private DTrace AddTraceToPane(DPane pane, string DataSourceName, bool showZeroLine = true)
        {
            pane.Traces.AddDataSource(out DTrace measureSignalTrace, DataSourceName);

            if (measureSignalTrace != null)
            {
                measureSignalTrace.TraceProp.ShowZeroLine = showZeroLine;
            }
            return measureSignalTrace;
        }
    }
}
