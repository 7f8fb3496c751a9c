using System.Drawing;
using System.Windows;
using System.Windows.Input;

namespace Perception.Controls.Extended_Controls.Header
{
    /// <summary>A button a component adds to its header (e.g. zoom): its command, icon, tool tip and state.</summary>
    public interface ICustomButtom
    {
        ICommand CustomCommand { get; }
        Bitmap Icon { get; }
        bool IsVisible { get; set; }
        Visibility Visible { get; }
        bool Enabled { get; set; }
        string ToolTip { get; set; }
    }
}
