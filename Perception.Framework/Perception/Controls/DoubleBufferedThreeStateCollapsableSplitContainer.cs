using System;
using System.Collections.Generic;

namespace Perception.Controls
{
    /// <summary>
    /// A collapsable split container whose splitter rests in one of the positions its owner gives (e.g. below the
    /// rows of a diagram): a splitter set or moved snaps to the nearest of them.
    /// </summary>
    public class DoubleBufferedThreeStateCollapsableSplitContainer : DoubleBufferedCollapsableSplitContainer
    {
        private Func<IList<int>> _splitterPositions;
        private bool _snapping;

        public DoubleBufferedThreeStateCollapsableSplitContainer()
        {
            SplitterMoved += OnSplitterMovedSnap;
        }

        /// <summary>Where the splitter may rest (distances from the top), asked each time the splitter is placed.</summary>
        public void SetSplitterPositionsCallback(Func<IList<int>> splitterPositions)
        {
            _splitterPositions = splitterPositions;
        }

        /// <summary>Places the splitter at the allowed position nearest to the distance.</summary>
        public void SetSplitterState(int splitterDistance)
        {
            int distance = splitterDistance;
            IList<int> positions = _splitterPositions?.Invoke();
            if (positions != null && positions.Count > 0)
            {
                distance = positions[0];
                foreach (int position in positions)
                    if (Math.Abs(position - splitterDistance) < Math.Abs(distance - splitterDistance))
                        distance = position;
            }
            if (distance > Panel1MinSize && distance < Height - Panel2MinSize - SplitterWidth)
                SplitterDistance = distance;
        }

        private void OnSplitterMovedSnap(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            if (_splitterPositions == null || _snapping)
                return;
            _snapping = true;
            try
            {
                SetSplitterState(SplitterDistance);
            }
            finally
            {
                _snapping = false;
            }
        }
    }
}
