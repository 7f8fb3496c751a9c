using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

namespace Perception.Controls.WPF
{
    /// <summary>
    /// The colour map editor of a contour plot: the gradient stops (position in percent, colour) listed in order;
    /// the Delete key removes the selected stop.
    /// </summary>
    public class ColormapWPF : UserControl
    {
        private readonly ListBox _stopsList = new ListBox();
        private List<Tuple<int, Color>> _gradientStops = new List<Tuple<int, Color>>();

        public ColormapWPF()
        {
            Content = _stopsList;
        }

        public event EventHandler GradientStopsChanged;

        public List<Tuple<int, Color>> GradientStops
        {
            get { return _gradientStops; }
            set
            {
                _gradientStops = value ?? new List<Tuple<int, Color>>();
                _stopsList.Items.Clear();
                foreach (Tuple<int, Color> stop in _gradientStops)
                    _stopsList.Items.Add(stop.Item1 + " %: " + stop.Item2.Name);
            }
        }

        public int SelectedIndex
        {
            get { return _stopsList.SelectedIndex; }
            set { _stopsList.SelectedIndex = value; }
        }

        /// <summary>Removes the selected gradient stop.</summary>
        public void OnDeleteKeyDown()
        {
            int index = SelectedIndex;
            if (index < 0 || index >= _gradientStops.Count)
                return;
            var stops = new List<Tuple<int, Color>>(_gradientStops);
            stops.RemoveAt(index);
            GradientStops = stops;
            GradientStopsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
