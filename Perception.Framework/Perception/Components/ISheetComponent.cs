using System;
using System.Windows.Forms;

namespace Perception.Components
{
    /// <summary>A component of a sheet (display, table) known by its user name, with the tool bar it shows while focused.</summary>
    public interface ISheetComponent
    {
        string UserName { get; set; }
        bool IsActive { get; set; }
        bool ComponentVisible { get; set; }
        bool HeaderVisible { get; set; }

        event EventHandler Enter;
        event EventHandler UserNameChanged;
        event EventHandler DeleteRequested;
        event EventHandler ToolItemsUpdated;
        event EventHandler RebuildDynamicMenuRequested;

        ToolStripItem[] GetDynamicMenu();
        ToolStripItem[] GetDynamicToolBar();
        void UpdateDynamicMenuStatus();
        void UpdateDynamicToolBarStatus();
        void PostLoad();
        void OpenProperties();
        void DeleteComponent();
    }
}
