using System;
using System.Drawing;

namespace Perception
{
    /// <summary>A sheet: a page of the workbench, shown in its own MDI window.</summary>
    public interface ISheet
    {
        string UserName { get; set; }
        Icon Icon { get; }
        UIState UIState { get; set; }
        object ActiveDisplay { get; }
        void PostLoad();
        void DeleteActiveItem();

        event EventHandler UserNameChanged;
        event EventHandler ToolItemsUpdated;
        event EventHandler RebuildDynamicMenuRequested;
    }
}
