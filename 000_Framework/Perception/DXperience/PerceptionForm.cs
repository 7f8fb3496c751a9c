using System.Windows.Forms;

namespace Perception.DXperience
{
    /// <summary>
    /// The base of the program's dialogs.
    /// </summary>
    public class PerceptionForm : Form
    {
    }
}
