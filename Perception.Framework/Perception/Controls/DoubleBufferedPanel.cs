using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A panel painted double-buffered, so its many child controls do not flicker.</summary>
    public class DoubleBufferedPanel : Panel
    {
        public DoubleBufferedPanel()
        {
            DoubleBuffered = true;
        }
    }
}
