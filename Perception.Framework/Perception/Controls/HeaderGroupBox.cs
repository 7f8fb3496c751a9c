using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A group box whose text is its header.</summary>
    public class HeaderGroupBox : GroupBox
    {
    }
}
