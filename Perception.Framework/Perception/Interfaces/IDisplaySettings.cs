using System.Drawing;

namespace Perception.Interfaces
{
    /// <summary>How a display is drawn when printed: its colours and whether its grid shows.</summary>
    public interface IDisplaySettings
    {
        Color BackColor { get; set; }
        Color ForeColor { get; set; }
        bool GridShow { get; set; }
    }
}
