using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A table layout panel painted double-buffered, so its many child controls do not flicker.</summary>
    public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        public DoubleBufferedTableLayoutPanel()
        {
            DoubleBuffered = true;
        }
    }
}
