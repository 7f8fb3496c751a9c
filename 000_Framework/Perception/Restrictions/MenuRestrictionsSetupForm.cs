using System.Windows.Forms;

namespace Perception.Restrictions
{
    /// <summary>Chooses which menu commands the definer mode restricts.</summary>
    public class MenuRestrictionsSetupForm : Form
    {
        public MenuRestrictionsSetupForm(DXperience.DXperience dxperience)
        {
            Text = "Menu restrictions";
            StartPosition = FormStartPosition.CenterParent;
            var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            foreach (string name in dxperience.MenuBars.Items.Keys)
                list.Items.Add(name, PerceptionObjectManager.Instance.RestrictionsObjectManager.IsRestricted(name));
            list.ItemCheck += (s, e) => PerceptionObjectManager.Instance.SetRestricted((string)list.Items[e.Index], e.NewValue == CheckState.Checked);
            Controls.Add(list);
        }
    }
}
