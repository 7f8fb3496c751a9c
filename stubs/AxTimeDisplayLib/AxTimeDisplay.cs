// Stand-in for the ActiveX wrapper AxTimeDisplayLib.AxTimeDisplay: the display engine's time display
// control. It holds the traces, the active trace and the cursor positions that the program or a
// test sets, and answers the display values ("Cursor1.XPosition", ...) from them. It is the time display
// component (TimeDisplayLib.ITimeDisplay) the program reaches through COM; nothing is drawn, it has no views.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TimeDisplayLib;
using TimeView;

namespace AxTimeDisplayLib
{
    public class AxTimeDisplay : Control, ITimeDisplay
    {
        private readonly List<DTrace> _traces = new List<DTrace>();
        private readonly double[] _cursorX = new double[3];
        private readonly double[] _cursorY = new double[3];
        private readonly double[] _horizontal = { double.NaN, double.NaN, double.NaN };
        private readonly double[] _slope = { double.NaN, double.NaN, double.NaN, double.NaN };
        private DTrace _activeTrace;
        private readonly List<double> _triggers = new List<double>();
        private readonly List<double> _markers = new List<double>();
        private readonly List<double> _voiceMarks = new List<double>();

        public event EventHandler ActiveTraceChanged;

        public List<DTrace> Traces { get { return _traces; } }

        /// <summary>The panes from top to bottom, each with its traces.</summary>
        public List<DPane> Panes { get; } = new List<DPane>();

        public DTrace ActiveTrace
        {
            get { return _activeTrace; }
            set
            {
                _activeTrace = value;
                ActiveTraceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ReviewModeType ReviewType { get; set; }

        /// <summary>The name and user name of the display component holding the control.</summary>
        string ITimeDisplay.Name { get { return Parent?.Name; } }
        public string UserName { get { return Parent?.Name; } }

        DLayout ITimeDisplay.Layout { get { return CtlLayout; } }

        public bool SingleView { get; set; }
        public bool ShowPageSelect { get; set; }
        public bool ShowReplayControls { get; set; }
        public bool ShowTimeScaleIndicator { get; set; }
        public AcquisitionState AcquisitionState { get; set; }
        public bool DrawingVisible { get; set; } = true;

        public void SwitchViews(DisplayModeType mode)
        {
        }

        public void GetView(DisplayModeType mode, out IDView view)
        {
            view = null;
        }

        /// <summary>The layout (pages, panes, traces) the display shows, as its engine built it: the control's own at first.</summary>
        public DLayout CtlLayout { get; set; } = new DisplayLayout();

        /// <summary>The active page of the layout.</summary>
        public DPage ActivePage
        {
            get { return CtlLayout?.ActivePage; }
        }

        public bool ShowCursorValues { get; set; } = true;

        /// <summary>The shown time span.</summary>
        public TimeController TimeController { get; } = new TimeController();

        /// <summary>Trigger, marker and voice mark times shown on the display.</summary>
        public List<double> Triggers { get { return _triggers; } }
        public List<double> Markers { get { return _markers; } }
        public List<double> VoiceMarks { get { return _voiceMarks; } }

        /// <summary>Center of the shown time span (moves to the cursor when a navigation asks for it).</summary>
        public double ViewCenter { get; set; }

        /// <summary>1 or 2: the cursor the user moves.</summary>
        public int ActiveCursor { get; set; } = 1;

        /// <summary>X unit of the display's time axis.</summary>
        public string XUnit { get; set; } = "s";

        /// <summary>Y unit of the active trace.</summary>
        public string YUnit { get; set; } = string.Empty;

        public void SetCursor(int cursor, double xPosition, double yValue)
        {
            _cursorX[cursor] = xPosition;
            _cursorY[cursor] = yValue;
        }

        public double GetCursorPosition(int cursor)
        {
            return _cursorX[cursor];
        }

        public void SetHorizontalCursor(int cursor, double value)
        {
            _horizontal[cursor] = value;
        }

        /// <summary>Slope cursor n (1..3) value.</summary>
        public void SetSlopeCursor(int cursor, double value)
        {
            _slope[cursor] = value;
        }

        /// <summary>In all-traces review a trace time is counted from its trigger; on the display it is after it.</summary>
        public void ConvertRelativeTraceTimeToDisplayTime(DTrace trace, double traceTime, ref double displayTime)
        {
            displayTime = trace == null ? traceTime : traceTime - trace.TriggerTime;
        }

        void ITimeDisplay.ConvertRelativeTraceTimeToDisplayTime(DTrace trace, double traceTime, out double displayTime)
        {
            displayTime = 0;
            ConvertRelativeTraceTimeToDisplayTime(trace, traceTime, ref displayTime);
        }

        public void ConvertDisplayTimeToRelativeTraceTime(DTrace trace, double displayTime, out double traceTime)
        {
            traceTime = trace == null ? displayTime : displayTime + trace.TriggerTime;
        }

        /// <summary>One named value of the display and its unit; NaN for a name the display does not hold.</summary>
        public double GetDisplayValue(string name, out string unit)
        {
            unit = XUnit;
            string[] parts = (name ?? string.Empty).Split('.');
            if (parts.Length != 2)
                return double.NaN;
            int cursor;
            switch (parts[0])
            {
                case "ActiveCursor": cursor = ActiveCursor; break;
                case "Cursor1": cursor = 1; break;
                case "Cursor2": cursor = 2; break;
                case "HorizontalCursor1":
                case "HorizontalCursor2":
                    unit = YUnit;
                    return _horizontal[parts[0][parts[0].Length - 1] - '0'];
                case "SlopeCursor1":
                case "SlopeCursor2":
                case "SlopeCursor3":
                    unit = YUnit;
                    return _slope[parts[0][parts[0].Length - 1] - '0'];
                default:
                    return double.NaN;
            }
            if (parts[1] == "XPosition")
                return _cursorX[cursor];
            unit = YUnit;
            return parts[1] == "YValue" ? _cursorY[cursor] : double.NaN;
        }
            /// <summary>
        /// Moves the active cursor: searchAction 1/2 next local max/min, 3 level crossing (crossing 0 rising,
        /// 1 falling, 2 either), 4 trigger, 5 marker, 6 voice mark; key 0 left, 1 right, 2 to xPosition. Local
        /// extremes and crossings are searched in the active trace's samples. False when nothing is found.
        /// </summary>
        public bool NavigateCursor(int searchAction, int key, double level, int crossing, double xPosition, bool center)
        {
            double from = _cursorX[ActiveCursor];
            double? target = null;
            if (key == 2)
                target = xPosition;
            else if (searchAction >= 4 && searchAction <= 6)
            {
                List<double> times = searchAction == 4 ? _triggers : searchAction == 5 ? _markers : _voiceMarks;
                foreach (double t in times)
                    if (key == 1 ? t > from && (target == null || t < target) : t < from && (target == null || t > target))
                        target = t;
            }
            else if (_activeTrace != null && _activeTrace.Samples != null)
                target = SearchTrace(_activeTrace, searchAction, key == 1, from, level, crossing);
            if (target == null)
                return false;
            _cursorX[ActiveCursor] = target.Value;
            if (_activeTrace != null && _activeTrace.Samples != null)
                _cursorY[ActiveCursor] = _activeTrace.ValueAt(target.Value);
            if (center)
                ViewCenter = target.Value;
            return true;
        }

        private static double? SearchTrace(DTrace trace, int searchAction, bool right, double from, double level, int crossing)
        {
            double[] y = trace.Samples;
            int n = y.Length;
            for (int k = 1; k < n - 1; k++)
            {
                int i = right ? k : n - 1 - k;
                double t = trace.TimeOf(i);
                if (right ? t <= from : t >= from)
                    continue;
                bool hit = false;
                switch (searchAction)
                {
                    case 1: hit = y[i] > y[i - 1] && y[i] >= y[i + 1]; break;
                    case 2: hit = y[i] < y[i - 1] && y[i] <= y[i + 1]; break;
                    case 3:
                        bool rising = y[i - 1] < level && y[i] >= level;
                        bool falling = y[i - 1] > level && y[i] <= level;
                        hit = crossing == 0 ? rising : crossing == 1 ? falling : rising || falling;
                        break;
                }
                if (hit)
                    return t;
            }
            return null;
        }
    }
}
