using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AxTimeDisplayLib;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>A display component: the engine's time display under the user's name for it.</summary>
    public class Display : SheetComponent, IDisplay, IDisplayEx, IComComponent, IOfficeDisplay, IOfficeMetaFile, IOfficeObject, IComponentAcquisitionState
    {
        private readonly AxTimeDisplay _timeDisplay = new AxTimeDisplay { Dock = DockStyle.Fill };

        private IDisplaySettings _printSettings;
        private readonly List<string> _recordings = new List<string>();

        public Display() : this(null)
        {
        }

        public Display(string userName)
        {
            UserName = userName;
            Name = userName;
            Controls.Add(_timeDisplay);
            _timeDisplay.ActiveTraceChanged += (s, e) => ActiveTraceChanged?.Invoke(this, e);
        }

        /// <summary>Made again from a stored sheet (UserSheet) under the user name it was stored with.</summary>
        protected Display(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : this(Tools.GetValue(info, "SheetComponent.UserName", (string)null))
        {
        }

        public event EventHandler ActiveTraceChanged;

        /// <summary>Raised when the user shows another page of the layout.</summary>
        public event EventHandler ActivePageChanged;

        public AxTimeDisplay TimeDisplay { get { return _timeDisplay; } }

        /// <summary>How the display follows the acquisition.</summary>
        public TimeView.AcquisitionView AcquisitionView { get; set; }

        /// <summary>Whether an acquisition is running (shown live) as last told.</summary>
        public bool Acquiring { get; private set; }

        /// <summary>The engine's time display (reached through COM in the program).</summary>
        public object ComInterface
        {
            get { return _timeDisplay; }
        }

        public TimeView.ReviewModeType ReviewType
        {
            get { return _timeDisplay.ReviewType; }
            set { _timeDisplay.ReviewType = value; }
        }

        public bool SingleView { get; set; }

        /// <summary>What a zoom acts on (the active trace, or all traces together).</summary>
        public TimeView.ZoomModeType ZoomStyle { get; private set; }

        public void SetZoomStyle(TimeView.ZoomModeType zoomStyle)
        {
            ZoomStyle = zoomStyle;
        }
        public bool CursorWindowShowing { get; set; }
        public bool StatisticsWindowShowing { get; set; }
        public bool AutoExpandOnRecordingFinished { get; set; }
        public bool AutoScaleYAxisOnRecordingFinished { get; set; }

        /// <summary>The length of live data shown, in seconds: the shown time span from its start.</summary>
        public double TimeLive
        {
            set
            {
                double start, length;
                _timeDisplay.TimeController.GetTime(out start, out length);
                _timeDisplay.TimeController.SetTime(start, value);
            }
        }

        public bool LoadRecordings(List<string> FileNames, string ReferenceName, bool UseRecordingLayout, ref bool ShowDisplaySetupWarning)
        {
            _recordings.Clear();
            if (FileNames == null || FileNames.Count == 0)
                return false;
            _recordings.AddRange(FileNames);
            ShowDisplaySetupWarning = !UseRecordingLayout && _timeDisplay.CtlLayout == null;
            return true;
        }

        public IDisplaySettings GetDefaultDisplaySettings()
        {
            return _printSettings;
        }

        public void SetPrintDisplaySettings(IDisplaySettings Settings)
        {
            _printSettings = Settings;
        }

        public SizeF SizeInMM
        {
            get
            {
                using (Graphics graphics = CreateGraphics())
                    return new SizeF(Width * 25.4f / graphics.DpiX, Height * 25.4f / graphics.DpiY);
            }
        }

        /// <summary>Draws the display into the metafile's rectangle.</summary>
        public bool RenderMetafile(RectangleF ImageRectangle, Metafile metafile)
        {
            if (metafile == null || Width <= 0 || Height <= 0)
                return false;
            using (var bitmap = new Bitmap(Width, Height))
            using (Graphics graphics = Graphics.FromImage(metafile))
            {
                DrawToBitmap(bitmap, new Rectangle(0, 0, Width, Height));
                graphics.DrawImage(bitmap, ImageRectangle);
            }
            return true;
        }

        public OfficeObjectType Type
        {
            get { return OfficeObjectType.Display; }
        }

        public void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            Acquiring = Running != 0 || OneShot != 0;
        }
    }
}
