using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception
{
    /// <summary>A sheet: a page of the workbench, shown in its own MDI window.</summary>
    public interface ISheet
    {
        string UserName { get; set; }
        Icon Icon { get; }
        UIState UIState { get; set; }
        void PostLoad();
        void DeleteActiveItem();

        /// <summary>Hands the program to the sheet when the program shows it.</summary>
        InitializeState Initialize(Common.IProgram iProgram);

        /// <summary>The sheet's own menu entries, or null.</summary>
        ToolStripItem[] GetDynamicMenu();

        /// <summary>The sheet's own toolbar items, or null.</summary>
        ToolStripItem[] GetDynamicToolBar();

        event EventHandler UserNameChanged;
        event EventHandler ToolItemsUpdated;
        event EventHandler RebuildDynamicMenuRequested;
    }
}
