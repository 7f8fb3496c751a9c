/*
 * Maps a track bar in percent to the zoom factor of the canvas passed to SetupControl, in both
 * directions. Without a canvas the bar is disabled and its value is left as it was.
 */
using System;
using System.Windows.Forms;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel for the layout of the diagram on screen: the zoom of the canvas.
    /// </summary>
    internal class ScreenLayoutControl : UserControl
    {
        readonly TrackBar _trackBarZoom = new TrackBar { Dock = DockStyle.Top, Minimum = 50, Maximum = 200, TickFrequency = 25, Value = 100 };
        Canvas _canvas;

        public ScreenLayoutControl()
        {
            Controls.Add(_trackBarZoom);
            _trackBarZoom.ValueChanged += OnZoomChanged;
            SetupControl(null);
        }

        internal void SetupControl(Canvas canvas)
        {
            _canvas = canvas;
            _trackBarZoom.Enabled = canvas != null;
            if (canvas != null)
            {
                // Zoom 1.25 becomes 125. Zoom 3.0 becomes 300 and is clamped to 200, and because
                // _canvas is already set, a resulting value change writes 2.0 back to the canvas.
                _trackBarZoom.Value = Math.Max(_trackBarZoom.Minimum, Math.Min(_trackBarZoom.Maximum, (int)Math.Round(canvas.Zoom * 100)));
            }
        }

        void OnZoomChanged(object sender, EventArgs e)
        {
            if (_canvas != null)
            {
                _canvas.Zoom = _trackBarZoom.Value / 100.0;
            }
        }
    }
}
