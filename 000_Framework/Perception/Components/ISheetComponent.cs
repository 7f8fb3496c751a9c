using System.Windows.Forms;

namespace Perception.Components
{
    /// <summary>A component of a sheet (display, table) known by its user name, with the tool bar it shows while focused.</summary>
    public interface ISheetComponent
    {
        string UserName { get; }
        ToolStripItem[] GetDynamicToolBar();
    }
}
