using System;
using System.Collections;
using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>Chooses which menu commands the definer mode restricts.</summary>
    public class MenuRestrictionsSetupForm : Form
    {
        public MenuRestrictionsSetupForm(DXperience.DXperience dxperience)
            : this("Menu restrictions", dxperience.MenuBars.Items.Keys, item => (string)item)
        {
        }

        /// <summary>Lists the items, each checked that is restricted under the name it has there; checking one restricts it.</summary>
        protected MenuRestrictionsSetupForm(string title, IEnumerable items, Func<object, string> restrictionName)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (object item in items)
                list.Items.Add(item, PerceptionObjectManager.Instance.RestrictionsObjectManager.IsRestricted(restrictionName(item)));
            list.ItemCheck += (s, e) => PerceptionObjectManager.Instance.SetRestricted(restrictionName(list.Items[e.Index]), e.NewValue == CheckState.Checked);
            Controls.Add(list);
        }
    }
}
