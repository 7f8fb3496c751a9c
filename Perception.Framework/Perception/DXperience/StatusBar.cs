/*
 * Builds a workbook's status bar on the owner's bar manager from five text panes, then a
 * notification item and a help item, and sets or reads pane texts by index. Init does nothing
 * until the bar manager and its status bar exist, and until then pane calls are ignored or give
 * null.
 */
using DevExpress.XtraBars;

namespace Perception.DXperience
{
    /// <summary>The status bar of a workbook: text panes, a notification item and a help item.</summary>
    public class StatusBar
    {
        private const int PaneCount = 5;
        private readonly DXperience _owner;
        private readonly BarStaticItem[] _panes = new BarStaticItem[PaneCount];

        internal StatusBar(DXperience owner)
        {
            _owner = owner;
        }

        public BarButtonItem NotificationStatusBarItem { get; private set; }
        public BarButtonItem HelpStatusBarItem { get; private set; }

        /// <summary>Puts the panes and items on the status bar (once).</summary>
        public void Init(bool deserializing)
        {
            Bar bar = _owner.BarManager == null ? null : _owner.BarManager.StatusBar;
            // The help item is made last, so once it is set, Init has run and a second call
            // returns; the deserializing flag is not read.
            if (bar == null || HelpStatusBarItem != null)
                return;
            for (int i = 0; i < PaneCount; i++)
            {
                // Each pane is added to the manager's items and then to the bar, in order 0 to 4.
                _panes[i] = new BarStaticItem { Name = "StatusPane" + i };
                _owner.BarManager.Items.Add(_panes[i]);
                bar.AddItem(_panes[i]);
            }
            NotificationStatusBarItem = new BarButtonItem(_owner.BarManager, string.Empty) { Name = "Notification" };
            bar.AddItem(NotificationStatusBarItem);
            HelpStatusBarItem = new BarButtonItem(_owner.BarManager, "?") { Name = "Help" };
            bar.AddItem(HelpStatusBarItem);
        }

        /// <summary>The text of a pane; a hidden pane shows nothing.</summary>
        public void SetPaneText(int pane, string text, bool visible)
        {
            // Indexes outside 0 to 4, or panes not yet made, are ignored, e.g. pane 5 or -1.
            if (pane < 0 || pane >= PaneCount || _panes[pane] == null)
                return;
            _panes[pane].Caption = text ?? string.Empty;
            _panes[pane].Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        public string GetPaneText(int pane)
        {
            return pane < 0 || pane >= PaneCount || _panes[pane] == null ? null : _panes[pane].Caption;
        }
    }
}
