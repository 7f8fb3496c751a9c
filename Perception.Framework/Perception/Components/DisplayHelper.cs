using System.Globalization;
using DataSrcManager;
using Perception.Common;
using RecordingInterface;
using TimeDisplayLib;
using TimeView;

namespace Perception.Components
{
    /// <summary>Finds displays in the component manager and the data source a display's active trace shows.</summary>
    public static class DisplayHelper
    {
        /// <summary>
        /// The time display of that name among the program's components, or null.
        /// </summary>
        public static ITimeDisplay GetDisplay(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            var component = ProgramProvider.Program?.ComponentManager?[name];
            if (component is IComComponent com)
                return com.ComInterface as ITimeDisplay;
            return component as ITimeDisplay;
        }

        /// <summary>
        /// The time as seconds with the given number of significant digits.
        /// </summary>
        public static string ConvertDisplayTimeToString(ITimeDisplay display, double timeInSeconds, int significantDigits)
        {
            return timeInSeconds.ToString("G" + significantDigits, CultureInfo.CurrentCulture) + " s";
        }

        public static Display GetActiveDisplay()
        {
            return ComponentManager.Instance.ActiveDisplay as Display;
        }

        /// <summary>Removes every pane and trace of the display.</summary>
        public static void ClearDisplay(Display display)
        {
            display.TimeDisplay.Panes.Clear();
            display.TimeDisplay.Traces.Clear();
            display.TimeDisplay.ActiveTrace = null;
        }

        /// <summary>Adds a pane of the relative size below the others.</summary>
        public static DPane AddPane(Display display, int size = 1)
        {
            var pane = new DPane { Size = size };
            display.TimeDisplay.Panes.Add(pane);
            return pane;
        }

        /// <summary>
        /// Shows the pool entry of that name as a trace in pane paneNumber (1-based; a new pane of the size when the
        /// display has fewer). Null for no name. The first trace of a display becomes its active trace.
        /// </summary>
        public static DTrace AddTrace(Display display, int paneNumber, int size, string dataSourceName)
        {
            if (display == null || string.IsNullOrEmpty(dataSourceName) || paneNumber < 1)
                return null;
            while (display.TimeDisplay.Panes.Count < paneNumber)
                AddPane(display, size);
            DTrace trace = display.TimeDisplay.Panes[paneNumber - 1].AddTrace(dataSourceName);
            display.TimeDisplay.Traces.Add(trace);
            if (display.TimeDisplay.ActiveTrace == null)
                display.TimeDisplay.ActiveTrace = trace;
            return trace;
        }

        public static Display GetDisplayByUserName(string userName)
        {
            return string.IsNullOrEmpty(userName) ? null : ComponentManager.Instance[userName] as Display;
        }

        /// <summary>The data source of the active display's active trace.</summary>
        public static IDataSrc GetActiveDataSource()
        {
            return GetActiveDataSource(GetActiveDisplay());
        }

        /// <summary>The data source of the pool entry named as the display's active trace; null without one.</summary>
        public static IDataSrc GetActiveDataSource(Display display)
        {
            if (display == null || display.TimeDisplay.ActiveTrace == null)
                return null;
            PoolEntry entry = new DataManagerClass().PoolEntries[display.TimeDisplay.ActiveTrace.Name];
            return entry == null ? null : entry.DataSource;
        }

        /// <summary>Draws the trace in the colour.</summary>
        public static void SetTraceColor(DTrace trace, System.Drawing.Color color)
        {
            if (trace != null)
                trace.PrimaryColor = (uint)System.Drawing.ColorTranslator.ToOle(color);
        }

        /// <summary>Keeps the trace's Y axis at the range from the minimum to the maximum.</summary>
        public static void SetTraceFixedRange(DTrace trace, double maximum, double minimum)
        {
            if (trace == null)
                return;
            trace.FixedScale = true;
            trace.FixedMaximum = maximum;
            trace.FixedMinimum = minimum;
        }

        /// <summary>Shows the display's traces in the review mode (e.g. overlaid).</summary>
        public static void SetViewMode(Display display, ReviewModeType mode)
        {
            display.ReviewType = mode;
        }

        /// <summary>The back colour of the display's page, the control's own when it has no layout.</summary>
        public static System.Drawing.Color GetDisplayBackgroundColor(Display display)
        {
            DPageProp pageProp = display.TimeDisplay.CtlLayout?.LayoutProp?.PageProp;
            return pageProp == null ? display.BackColor : System.Drawing.ColorTranslator.FromOle((int)pageProp.BackgroundColor);
        }

        /// <summary>Adds a page at the end of the display's layout; null when the display has no layout.</summary>
        public static DPage AddPage(Display display)
        {
            DLayout layout = display?.TimeDisplay.CtlLayout;
            return layout?.Pages.AddPage();
        }

        /// <summary>
        /// Puts the display's view settings back to the program's starting ones: single-trace review, cursor values
        /// shown, the layout's cursors visible.
        /// </summary>
        public static void ResetDisplayToPreferenceSettings(Display display)
        {
            if (display == null)
                return;
            display.ReviewType = ReviewModeType.SingleTraceMode;
            display.TimeDisplay.ShowCursorValues = true;
            DLayout layout = display.TimeDisplay.CtlLayout;
            if (layout != null)
            {
                layout.ReviewMode = ReviewModeType.SingleTraceMode;
                if (layout.Cursors != null)
                    layout.Cursors.Visible = true;
            }
        }

        /// <summary>
        /// Runs a display command on the shown time span: Auto shows all samples of the traces, ZoomIn halves and
        /// ZoomOut doubles the span about its centre.
        /// </summary>
        public static void DoAction(Display display, ActionType action)
        {
            if (display == null)
                return;
            double start, length;
            display.TimeDisplay.TimeController.GetTime(out start, out length);
            switch (action)
            {
                case ActionType.Auto:
                    double first = double.MaxValue, last = double.MinValue;
                    foreach (DTrace trace in display.TimeDisplay.Traces)
                    {
                        if (trace.Samples == null || trace.Samples.Length == 0)
                            continue;
                        first = System.Math.Min(first, trace.TimeOf(0));
                        last = System.Math.Max(last, trace.TimeOf(trace.Samples.Length - 1));
                    }
                    if (first <= last)
                        display.TimeDisplay.TimeController.SetTime(first, last - first);
                    break;
                case ActionType.ZoomIn:
                    display.TimeDisplay.TimeController.SetTime(start + length / 4, length / 2);
                    break;
                case ActionType.ZoomOut:
                    display.TimeDisplay.TimeController.SetTime(start - length / 2, length * 2);
                    break;
            }
        }
    }

}
