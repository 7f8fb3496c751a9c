/*
 * Positions a band over a spectrogram plot so that it covers one frame's time span, as a margin,
 * width and height in pixels. The band follows the mouse along the time axis, which is X normally
 * and Y when the host is transposed. It also jumps to the frame nearest the time reference's
 * current time when that time changes or the host raises HighlightFrame. Pressing the band hands
 * the frame under the mouse to the host. Frame times are mapped linearly onto the host's actual
 * width or height across the span of displayed frames. A time-driven highlight makes the band
 * visible, and a one-shot two-second timer hides it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using PRIROLOR.Platform.Presentation.Contour;
using PRIROLOR.Platform.Presentation.Contour.PerceptionClasses;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.Interfaces.DisplayLink;
using Perception.Spectrogram.Data.Interfaces;

namespace Perception.Spectrogram.Data.ViewModel
{
    /// <summary>
    /// Exposes BandWidth, BandHeight, BandMargin and BandVisibility as change-notifying properties
    /// for binding, and takes mouse coordinates through MouseX and MouseY.
    /// </summary>
    public class HoveringBand : PropertyChanged, IHoveringBand
    {
        /// <summary>
        /// Supplies plot data, axis limits, size, transposition and zoom state. It is set to null
        /// on dispose. Only HightlightCurrentFrame checks for null, so the mouse setters and the
        /// press handler must not run after disposal.
        /// </summary>
        private IHoveringBandHost _host;
        private readonly ITimeReference _timeReference;
        private double _mouseX;
        private double _mouseY;
        private readonly IWPFBaselayout _layout;
        /// <summary>
        /// Last frame picked by a press or a time lookup. It is kept when a later time lookup finds
        /// nothing, so the highlight then reuses it.
        /// </summary>
        private ISpectrogramFrame _currentSelectedFrame;
        /// <summary>
        /// Created lazily through HideTimer, either on the first time-reference change or on the
        /// first highlight.
        /// </summary>
        private Timer _timer;


        /// <summary>
        /// Looks up the frame under the mouse among all frames, confirms it is among the rendered
        /// frames, then sizes the band over the rendered span. It changes neither visibility nor
        /// _currentSelectedFrame, so hovering alone does not show a hidden band.
        /// </summary>
        private void UpdateBandFromFrameAtMousePosition(double mousePos, bool isTransposed)
        {
            if (_host.CompositePlotData == null) return;

            // The lookup searches all frames, so the result can lie outside the rendered ones; the
            // index search below then finds nothing and the method returns.
            var frameAtMousePos = GetSelectedFrameAtMousePos(out var actualRange, out var actualStartValue, mousePos);
            if (frameAtMousePos == null) return;

            var renderedFramesList = _host.CompositePlotData.RenderedFrames;
            if (renderedFramesList == null || renderedFramesList.Count == 0) return;

            var renderedFramesEnum = new List<ISpectrogramFrame>(renderedFramesList.Cast<ISpectrogramFrame>());


            // Frames are matched by XStart and XEnd within 1e-9. The index only confirms presence
            // and is not used afterwards.
            int frameArrayIndex = -1;
            for (int i = 0; i < renderedFramesEnum.Count; i++)
            {
                if (Math.Abs(renderedFramesEnum[i].XStart - frameAtMousePos.XStart) < 1e-9 &&
                    Math.Abs(renderedFramesEnum[i].XEnd - frameAtMousePos.XEnd) < 1e-9)
                {
                    frameArrayIndex = i;
                    break;
                }
            }
            if (frameArrayIndex < 0) return;

            var lengthAlongTransposedAxis = isTransposed ? _host.ActualHeight : _host.ActualWidth;
            var timeRange = frameAtMousePos.XEnd - frameAtMousePos.XStart;
            var dataTimeRange = renderedFramesEnum.Last().XEnd - renderedFramesEnum.First().XStart;
            // Example: a frame from 2.0 to 2.5 over rendered frames spanning 0 to 10 on an
            // 800-pixel axis gives 0.05 × 800 = 40 px of width. Its start at 2.0 gives an offset
            // of 0.2 × 800 = 160 px.
            var frameWidth = (timeRange / dataTimeRange) * lengthAlongTransposedAxis;

            var displayStartTime = renderedFramesEnum.First().XStart;
            var relativeStart = frameAtMousePos.XStart - displayStartTime;
            var displayTimeSpan = renderedFramesEnum.Last().XEnd - displayStartTime;
            var frameOffset = (relativeStart / displayTimeSpan) * lengthAlongTransposedAxis;

            if (isTransposed)
            {
                // Time runs upward from the bottom when transposed, so the top margin is the
                // length minus offset minus width. With the numbers above this is 800 − 160 − 40 =
                // 600.
                BandMargin = new Thickness(0, lengthAlongTransposedAxis - frameOffset - frameWidth, 0, 0);
                BandHeight = frameWidth;
                BandWidth = _host.ActualWidth;
            }
            else
            {
                BandMargin = new Thickness(frameOffset, 0, 0, 0);
                BandWidth = frameWidth;
                BandHeight = _host.ActualHeight;
            }
        }

        private Visibility _bandVisibility = Visibility.Hidden;
        private double _bandWidth;
        private double _bandHeight;
        private Thickness _bandMargin = new Thickness(0, 0, 0, 0);

        /// <summary>
        /// Subscribes to the host's press and highlight events and to property changes of the host
        /// and time reference. DisposeInternal removes each of these.
        /// </summary>
        public HoveringBand(IHoveringBandHost hoveringBandHost, IWPFBaselayout layout, ITimeReference timeReference)
        {
            _host = hoveringBandHost;
            _layout = layout;
            _host.BandPressed += OnBandPressed;
            _host.HighlightFrame += OnHighlightFrame;
            HookPropertyChanged(_host, OnBandHostChanged);
            _timeReference = timeReference;
            HookPropertyChanged(_timeReference, OnTimeReferenceChanged);
        }

        /// <summary>
        /// Unhooks the same handlers that the constructor hooked, only on explicit disposal. The
        /// host's handlers are removed before _host is cleared.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _host.BandPressed -= OnBandPressed;
                _host.HighlightFrame -= OnHighlightFrame;
                UnhookPropertyChanged(_host, OnBandHostChanged);
                _host = null;
                UnhookPropertyChanged(_timeReference, OnTimeReferenceChanged);
            }

            base.DisposeInternal(disposing);
        }

        private void OnBandHostChanged(object sender, PropertyChangedEventArgs e)
        {
            // BandVisibility's getter depends on the host's BandEnabled, so a change there
            // re-notifies the property even though _bandVisibility is unchanged.
            if (e.PropertyName == "BandEnabled")
            {
                NotifyPropertyChanged("BandVisibility");
            }
        }

        private void OnHighlightFrame(object sender, EventArgs e)
        {
            HightlightCurrentFrame();
        }

        /// <summary>
        /// Uses the last stored MouseY when transposed and MouseX otherwise;
        /// GetSelectedFrameAtMousePos handles the Y flip. If no frame lies under that position,
        /// neither the selection nor the host changes.
        /// </summary>
        private void OnBandPressed(object sender, EventArgs e)
        {
            double mousePos = _host.IsTransposed ? MouseY : MouseX;

            var frame = GetSelectedFrameAtMousePos(out var actualRange, out var actualStartValue, mousePos);
            if (frame == null) return;

            _currentSelectedFrame = frame;
            _host.SetFrame(frame);
        }

        private void OnTimeReferenceChanged(object sender, PropertyChangedEventArgs e)
        {
            // The timer is started on the first time change, unless a highlight created it first.
            // It is one-shot, so it hides the band two seconds after the latest highlight, because
            // HightlightCurrentFrame restarts it.
            if (_timer == null)
            {
                HideTimer.Enabled = true;
            }
            // Only StartTime and Time changes move the highlight; any other property only starts
            // the timer the first time.
            if (e.PropertyName == "StartTime" || e.PropertyName == "Time")
            {
                HightlightCurrentFrame();
            }
        }

        /// <summary>
        /// The one-shot timer that hides the band, created on first use.
        /// </summary>
        private Timer HideTimer
        {
            get
            {
                if (_timer == null)
                {
                    // The interval is 2000 ms, and with AutoReset false Elapsed fires once per
                    // start. System.Timers.Timer raises Elapsed on a thread-pool thread, so
                    // OnTimedEvent sets BandVisibility from that thread.
                    _timer = new Timer(2000);
                    _timer.Elapsed += OnTimedEvent;
                    _timer.AutoReset = false;
                }
                return _timer;
            }
        }

        /// <summary>
        /// Stores Hidden; the getter would report Hidden anyway whenever the host's BandEnabled is
        /// false.
        /// </summary>
        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            BandVisibility = Visibility.Hidden;
        }


        /// <summary>
        /// Gets the actual time range displayed on the axis.
        /// For RelativeTimeAxisLimits: calculates absolute range from actual data frames
        /// For TimeAxisLimits: uses the axis start and stop values when an absolute start is set
        /// </summary>
        private bool TryGetActualTimeRange(out float actualStartTime, out float actualEndTime)
        {
            actualStartTime = float.NaN;
            actualEndTime = float.NaN;

            // Fails when there are no axis limits or no frames. AllFrames is preferred, and
            // RenderedFrames is used only when AllFrames is null.
            if (_host.TimeAxisLimits == null) return false;
            var allFrames = _host.CompositePlotData?.AllFrames ?? _host.CompositePlotData?.RenderedFrames;
            if (allFrames == null || allFrames.Count == 0) return false;

            var framesList = new List<ISpectrogramFrame>(allFrames.Cast<ISpectrogramFrame>());

            // The second test keeps RelativeTimeAxisLimits out of this branch so they reach the
            // relative branch below.
            if (_host.TimeAxisLimits is TimeAxisLimits timeAxisLimits &&
                !(_host.TimeAxisLimits is RelativeTimeAxisLimits))
            {
                // TimeAxisLimits with an absolute start - use its start and stop values
                if (timeAxisLimits.AbsoluteStart != DateTime.MinValue)
                {
                    actualStartTime = timeAxisLimits.StartValue;
                    actualEndTime = timeAxisLimits.StopValue;
                    return true;
                }
            }
            else if (_host.TimeAxisLimits is RelativeTimeAxisLimits relativeTimeAxis)
            {
                // Relative start and stop are offsets from ActualStart; adding it gives absolute
                // frame time. For example, ActualStart 100 with start 0 and stop 10 gives 100 to
                // 110.
                var displayStartTime = relativeTimeAxis.StartValue + relativeTimeAxis.ActualStart;
                var displayEndTime = relativeTimeAxis.StopValue + relativeTimeAxis.ActualStart;

                float firstFrameStart = (float)framesList.First().XStart;
                float lastFrameEnd = (float)framesList.Last().XEnd;

                // If either bound differs from the first frame's start or last frame's end by more
                // than 0.01, the frame range is returned. Frames spanning 100 to 110 against a
                // display of 100 to 110 keep the computed values, while frames starting at 102
                // switch to the frame range.
                if (Math.Abs(displayStartTime - firstFrameStart) > 0.01 ||
                    Math.Abs(displayEndTime - lastFrameEnd) > 0.01)
                {
                    // we are zoomed for RelativeTimeAxisLimits - use frame range
                    actualStartTime = firstFrameStart;
                    actualEndTime = lastFrameEnd;
                }
                else
                {
                    // not zoomed for RelativeTimeAxisLimits - use calculated values
                    actualStartTime = displayStartTime;
                    actualEndTime = displayEndTime;
                }
                return true;
            }

            // Reached for any other axis type, and for TimeAxisLimits whose AbsoluteStart is
            // unset.
            actualStartTime = _host.TimeAxisLimits.StartValue;
            actualEndTime = _host.TimeAxisLimits.StopValue;
            return true;
        }

        /// <summary>
        /// Highlights the currently selected frame with the hovering band
        /// Calculates band position and size based on frame time range and display
        /// </summary>
        private void HightlightCurrentFrame()
        {
            // Also stops any work after disposal, because _host is null then.
            if (_host == null || _host.CompositePlotData == null || _host.TimeAxisLimits == null) return;

            // Get selected frame based on time - use X-axis current time, not mouse 
            if (_timeReference != null)
            {
                var selectedFrame = GetSelectedFrame(_timeReference.Time, out var nextAvailableStart);
                if (selectedFrame != null)
                {
                    _currentSelectedFrame = selectedFrame;
                }
            }

            // With nothing ever selected, the band stays as it is and the hide timer is not
            // started.
            if (_currentSelectedFrame == null) return;

            var allFramesObj = _host.CompositePlotData.AllFrames;
            if (allFramesObj == null || allFramesObj.Count == 0) return;

            var allFramesList = new List<ISpectrogramFrame>(allFramesObj.Cast<ISpectrogramFrame>());

            // Get rendered frames
            var renderedFramesObj = _host.CompositePlotData.RenderedFrames;
            bool isRelativeTimeAxis = _host.TimeAxisLimits is RelativeTimeAxisLimits;
            // Zoom counts only when the host reports it and there are rendered frames to use.
            bool isZoomed = renderedFramesObj != null && renderedFramesObj.Count > 0
                && _host.IsZoomed;

            List<ISpectrogramFrame> displayedFrames;
            // A relative axis with no rendered frames ends the highlight here rather than falling
            // back to filtering.
            if (isRelativeTimeAxis || isZoomed)
            {
                if (renderedFramesObj == null || renderedFramesObj.Count == 0) return;
                displayedFrames = new List<ISpectrogramFrame>(renderedFramesObj.Cast<ISpectrogramFrame>());
            }
            else
            {
                // for TimeAxisLimits - filter allFrames by current time range
                float displayStartTime = _host.TimeAxisLimits.StartValue;
                float displayEndTime = _host.TimeAxisLimits.StopValue;

                // Keeps frames that overlap the axis range, with 1e-9 slack. For a range of 5 to
                // 10, a frame from 4 to 5 is kept since 5 > 5 − 1e-9, and so is one from 10 to 11.
                displayedFrames = allFramesList
                    .Where(frame => frame.XEnd > displayStartTime - 1e-9 &&
                                   frame.XStart < displayEndTime + 1e-9)
                    .ToList();
            }

            // We need at least one frame to calculate positions
            int count = displayedFrames.Count;
            if (count == 0) return;

            // Find selected frame index 
            int selectedIndex = -1;
            for (int i = 0; i < displayedFrames.Count; i++)
            {
                if (Math.Abs(displayedFrames[i].XStart - _currentSelectedFrame.XStart) < 1e-9 &&
                    Math.Abs(displayedFrames[i].XEnd - _currentSelectedFrame.XEnd) < 1e-9)
                {
                    selectedIndex = i;
                    break;
                }
            }

            if (selectedIndex < 0) return; // Frame not found

            double lengthAlongTransposedAxis = _host.IsTransposed ? _host.ActualHeight : _host.ActualWidth;

            // First and Last are taken as the earliest start and latest end, so the frame lists
            // are relied on to be in time order.
            double displayStart = displayedFrames.First().XStart;
            double displayEnd = displayedFrames.Last().XEnd;
            double displayTimeSpan = displayEnd - displayStart;

            double frameStartTime = _currentSelectedFrame.XStart - displayStart;
            double frameEndTime = _currentSelectedFrame.XEnd - displayStart;

            // Example: displayed frames from 100 to 110, a selected frame from 102 to 103, on a
            // 500-pixel axis, give a start of 100 px and a width of 50 px.
            double frameStartPixel = (frameStartTime / displayTimeSpan) * lengthAlongTransposedAxis;
            double frameWidthPixel = ((frameEndTime - frameStartTime) / displayTimeSpan) * lengthAlongTransposedAxis;

            // A frame shorter than one pixel on screen is widened to 1 px so the band stays
            // visible.
            if (frameWidthPixel < 1.0)
            {
                frameWidthPixel = 1.0; // Minimum 1 pixel
            }

            if (_host.IsTransposed)
            {
                // Flips to a top margin for the bottom-up time axis. With the example above, 500 −
                // 100 − 50 = 350.
                frameStartPixel = lengthAlongTransposedAxis - frameStartPixel - frameWidthPixel;
            }


            // The reversed index stays within 0 to count − 1 whenever selectedIndex was found, so
            // the range check below passes in both orientations.
            int index = selectedIndex;
            if (_host.IsTransposed)
            {
                index = count - selectedIndex - 1;
                // Compensate for inverted Y-axis display
            }

            if (index >= 0 && index < count)
            {
                if (_host.IsTransposed) // Transposted Spectrogram
                {
                    BandMargin = new Thickness(0, frameStartPixel, 0, 0);
                    BandHeight = frameWidthPixel;
                    BandWidth = _host.ActualWidth;
                }
                else  // normal Spectrogram
                {
                    BandMargin = new Thickness(frameStartPixel, 0, 0, 0);
                    BandWidth = frameWidthPixel;
                    BandHeight = _host.ActualHeight;
                }
                // Visibility still reads Hidden while the host's BandEnabled is false. The timer
                // hides the band two seconds after it starts.
                BandVisibility = Visibility.Visible;
                HideTimer.Start();
            }
        }




        /// <summary>
        /// Gets the frame at the specified mouse position
        /// Calculates time at mouse position by interpolating between first and last frames
        /// Finds frame that contains that time value
        /// </summary>
        private ISpectrogramFrame GetSelectedFrameAtMousePos(out float actualRange, out float actualStartValue, double mousePos)
        {
            actualRange = float.NaN;
            actualStartValue = float.NaN;

            var allFramesObj = _host.CompositePlotData?.AllFrames;
            if (allFramesObj == null || allFramesObj.Count == 0) return null;

            var allFramesList = new List<ISpectrogramFrame>(allFramesObj.Cast<ISpectrogramFrame>());

            double lengthAlongTransposedAxis = _host.IsTransposed ? _host.ActualHeight : _host.ActualWidth;

            // Measures the transposed position from the bottom edge. For example, with a height of
            // 500, a MouseY of 100 becomes 400.
            if (_host.IsTransposed)
            {
                mousePos = _host.ActualHeight - mousePos;
            }

            // A relative axis interpolates over the rendered span but searches all frames. For
            // rendered frames from 100 to 110 on 500 px, a position of 250 maps to time 105.
            if (_host.TimeAxisLimits is RelativeTimeAxisLimits relativeTimeAxis)
            {
                var renderedFramesObj = _host.CompositePlotData?.RenderedFrames;
                if (renderedFramesObj == null || renderedFramesObj.Count == 0) return null;

                var renderedFramesList = new List<ISpectrogramFrame>(renderedFramesObj.Cast<ISpectrogramFrame>());

                float displayStartTime = (float)renderedFramesList.First().XStart;
                float displayEndTime = (float)renderedFramesList.Last().XEnd;
                float displayTimeRange = displayEndTime - displayStartTime;

                float timeAtClick = displayStartTime + (float)(mousePos / lengthAlongTransposedAxis) * displayTimeRange;

                // Find frame containing the clicked time
                var foundFrame = allFramesList.FirstOrDefault(frame =>
                    frame.XStart - 1e-9 <= timeAtClick && timeAtClick <= frame.XEnd + 1e-9);

                return foundFrame;
            }

            // For TimeAxisLimits or zoomed: Rendered frames (aber relevant für zommed)
            var derenderedFramesObj = _host.CompositePlotData?.RenderedFrames;
            bool isZoomed = derenderedFramesObj != null && derenderedFramesObj.Count > 0
                && _host.IsZoomed;

            // A zoomed view maps the position over the rendered span, exactly as the relative
            // branch does.
            if (isZoomed)
            {
                var derenderedFramesList = new List<ISpectrogramFrame>(derenderedFramesObj.Cast<ISpectrogramFrame>());

                float displayStartTime = (float)derenderedFramesList.First().XStart;
                float displayEndTime = (float)derenderedFramesList.Last().XEnd;
                float displayTimeRange = displayEndTime - displayStartTime;

                float timeAtClick = displayStartTime + (float)(mousePos / lengthAlongTransposedAxis) * displayTimeRange;

                // Find frame containing the clicked time
                var foundFrame = allFramesList.FirstOrDefault(frame =>
                    frame.XStart - 1e-9 <= timeAtClick && timeAtClick <= frame.XEnd + 1e-9);

                return foundFrame;
            }

            else
            {
                // For non relevant zoomed
                float absoluteFirstTime = (float)allFramesList.First().XStart;
                float absoluteLastTime = (float)allFramesList.Last().XEnd;
                float absoluteTimeRange = absoluteLastTime - absoluteFirstTime;

                float frameTimeAbsolute = absoluteFirstTime + (float)(mousePos / lengthAlongTransposedAxis) * absoluteTimeRange;

                var foundFrame = allFramesList.FirstOrDefault(frame =>
                    frame.XStart - 1e-9 <= frameTimeAbsolute && frameTimeAbsolute <= frame.XEnd + 1e-9);

                return foundFrame;
            }
        }


        /// <summary>
        /// Gets the frame that contains the new time (X-axis current time changed)
        /// </summary>
        private ISpectrogramFrame GetSelectedFrame(double newTime, out double nextAvailableStart)
        {
            // Stays NaN unless the time falls before or after the candidate frames.
            nextAvailableStart = double.NaN;

            var allFramesObj = _host.CompositePlotData?.AllFrames;
            if (allFramesObj == null || allFramesObj.Count == 0) return null;

            var allFramesList = new List<ISpectrogramFrame>(allFramesObj.Cast<ISpectrogramFrame>());

            // Without a usable time range there is no selection, and the caller keeps its previous
            // frame.
            if (!TryGetActualTimeRange(out var displayStartTime, out var displayEndTime)) return null;

            ISpectrogramFrame nearestFrame = null;
            double minDistance = double.MaxValue;

            // For RelativeTimeAxisLimits: handle absolute vs relative frame times
            var timeAxis = _host.TimeAxisLimits;
            if (timeAxis is RelativeTimeAxisLimits relativeTimeAxis)
            {
                var actualStart = relativeTimeAxis.ActualStart;
                // New time is absolute, convert to relative for display comparison
                var newRelativeTime = newTime - actualStart;

                // The range from TryGetActualTimeRange is absolute here, so subtracting
                // ActualStart puts the window and the frames on the same relative scale.
                var displayWindowStart = displayStartTime - actualStart;
                var displayWindowEnd = displayEndTime - actualStart;
                var visibleFramesForSelection = allFramesList
                    .Where(frame =>
                    {
                        // Frame XStart/XEnd are absolute, display window is relative
                        var frameRelativeStart = (float)(frame.XStart - actualStart);
                        var frameRelativeEnd = (float)(frame.XEnd - actualStart);
                        return frameRelativeEnd > displayWindowStart - 1e-9 && frameRelativeStart < displayWindowEnd + 1e-9;
                    })
                    .ToList();

                // Prefer visible frames when available. If not, fall back to all
                // frames so a random hover timestamp can still resolve a valid frame.
                var renderedFramesObj = _host.CompositePlotData?.RenderedFrames;
                bool isZoomed = renderedFramesObj != null && renderedFramesObj.Count > 0
                    && _host.IsZoomed;

                // When zoomed, the rendered frames replace the filtered set as candidates.
                if (isZoomed)
                {
                    visibleFramesForSelection = new List<ISpectrogramFrame>(renderedFramesObj.Cast<ISpectrogramFrame>());
                }

                ISpectrogramFrame bestFrame = null;
                double bestDistance = double.MaxValue;
                // Picks the frame whose start is nearest the time, not the one containing it, and
                // keeps the earlier frame on a tie. With starts at 100, 101 and 102 and a time of
                // 101.6, the frame at 102 wins (distance 0.4 against 0.6).
                var framesToEvaluate = visibleFramesForSelection.Count > 0 ? visibleFramesForSelection : allFramesList;
                foreach (var frame in framesToEvaluate)
                {
                    var frameRelativeStart = frame.XStart - actualStart;
                    var distance = Math.Abs(frameRelativeStart - newRelativeTime);
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        bestFrame = frame;
                    }
                }

                // A time before the first candidate's start yields that candidate's start. A time
                // after the last candidate's end yields the last candidate's start.
                if (visibleFramesForSelection.Count > 0)
                {
                    var firstVisibleRelativeStart = visibleFramesForSelection.First().XStart - actualStart;
                    var lastVisibleRelativeStart = visibleFramesForSelection.Last().XEnd - actualStart;
                    if (newRelativeTime < firstVisibleRelativeStart - 1e-9)
                    {
                        nextAvailableStart = visibleFramesForSelection.First().XStart;
                    }
                    else if (newRelativeTime > lastVisibleRelativeStart + 1e-9)
                    {
                        nextAvailableStart = visibleFramesForSelection.Last().XStart;
                    }
                }

                return bestFrame;
            }

            // For TimeAxisLimits or zoomed: filter frames to only those visible in displayed time range (with small tolerance)
            var displayedFrames = allFramesList
                .Where(frame => frame.XEnd > displayStartTime - 1e-9 && frame.XStart < displayEndTime + 1e-9)
                .ToList();

            // Unlike the relative branch, there is no fallback to all frames here: with nothing in
            // range the result is null.
            if (displayedFrames.Count == 0) return null;

            // Nearest start wins, with the earlier frame kept on a tie, as in the relative branch.
            foreach (var frame in displayedFrames)
            {
                var distance = Math.Abs(frame.XStart - newTime);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestFrame = frame;
                }
            }

            if (displayedFrames.Count > 0)
            {
                if (newTime < displayedFrames.First().XStart - 1e-9)
                {
                    nextAvailableStart = displayedFrames.First().XStart;
                }
                else if (newTime > displayedFrames.Last().XEnd + 1e-9)
                {
                    nextAvailableStart = displayedFrames.Last().XStart;
                }
            }

            return nearestFrame;
        }


        /// <summary>
        /// Each band setter compares exactly and notifies only on a real change, so repeated layout
        /// passes with equal values raise no events.
        /// </summary>
        public double BandWidth
        {
            get { return _bandWidth; }
            set
            {
                if (_bandWidth == value) return;
                _bandWidth = value;
                NotifyPropertyChanged("BandWidth");
            }
        }

        public double BandHeight
        {
            get { return _bandHeight; }
            set
            {
                if (_bandHeight == value) return;
                _bandHeight = value;
                NotifyPropertyChanged("BandHeight");
            }
        }


        /// <summary>
        /// Thickness is compared by value, so a margin rebuilt with the same four sides raises no
        /// notification.
        /// </summary>
        public Thickness BandMargin
        {
            get
            {
                return _bandMargin;
            }
            set
            {
                if (_bandMargin == value) return;
                _bandMargin = value;
                NotifyPropertyChanged("BandMargin");
            }
        }

        /// <summary>
        /// The value is stored even when transposed, so a later press can use it, but the band
        /// updates only in the normal orientation.
        /// </summary>
        public double MouseX
        {
            get { return _mouseX; }
            set
            {
                if (_mouseX == value) return;
                _mouseX = value;
                if (_host.IsTransposed)
                    return;

                if (_host.CompositePlotData == null) return;
                UpdateBandFromFrameAtMousePosition(_mouseX, false);
            }
        }

        /// <summary>
        /// Mirrors MouseX for the transposed orientation: it is always stored, and the band updates
        /// only when transposed.
        /// </summary>
        public double MouseY
        {

            get { return _mouseY; }
            set
            {

                if (_mouseY == value) return;
                _mouseY = value;
                if (!_host.IsTransposed)
                    return;

                if (_host.CompositePlotData == null) return;


                // GetSelectedFrameAtMousePos flips the Y position so the calculation measures from the bottom edge.
                double mouseYForCalculation = _mouseY;
                UpdateBandFromFrameAtMousePosition(mouseYForCalculation, true);
            }
        }

        /// <summary>
        /// The getter overrides the stored value with Hidden while the host's BandEnabled is false.
        /// The setter compares against the stored field, not against the getter's result.
        /// </summary>
        public Visibility BandVisibility
        {
            get
            {
                if (!_host.BandEnabled)
                {
                    return Visibility.Hidden;
                }

                return _bandVisibility;
            }
            set
            {
                if (value == _bandVisibility) return;

                _bandVisibility = value;
                NotifyPropertyChanged("BandVisibility");
            }
        }
    }
}
