using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A label that keeps its text on one line, cut with an ellipsis where it is too long.</summary>
    public class SingleLineLabel : Label
    {
        public SingleLineLabel()
        {
            AutoSize = false;
            AutoEllipsis = true;
        }
    }
}
