/*
 * A settings page where the retention of mainframe addresses is picked from fixed day counts and a
 * button clears the kept addresses. Both act straight on the WakeOnLAN page object.
 */
using System;

namespace Perception.Settings.Controls
{
    /// <summary>The editor of the Wake-on-LAN page: how many days mainframe addresses are kept, and clearing them.</summary>
    internal class WakeOnLanControl : SettingsPanel
    {
        private static readonly int[] s_days = { 0, 1, 7, 15, 30, 90 };
        private readonly WakeOnLAN _page;

        public WakeOnLanControl(WakeOnLAN page)
        {
            _page = page;
            var combo = AddChoice("Retention", "Keep mainframe addresses");
            foreach (int days in s_days)
                combo.Items.Add(new WakeOnLanComboItem(days));
            // When the list holds no item equal to the saved retention, that item is appended, so
            // a saved 3 would follow 90 and still be selectable.
            var current = new WakeOnLanComboItem(page.Retention);
            if (!combo.Items.Contains(current))
                combo.Items.Add(current);
            combo.SelectedItem = current;
            // The handler is attached after the first selection, so building the page writes
            // nothing back to Retention.
            combo.SelectedIndexChanged += (s, e) => _page.Retention = ((WakeOnLanComboItem)combo.SelectedItem).Days;
            AddButton("Clear", "Clear the kept addresses", (s, e) => _page.ClearCache());
        }
    }
}
