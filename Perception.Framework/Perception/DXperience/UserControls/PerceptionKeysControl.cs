using System.Windows.Forms;
using Perception.UserKeys;

namespace Perception.DXperience.UserControls
{
    /// <summary>Shows the keys of a user key group as buttons.</summary>
    public class PerceptionKeysControl : UserControl
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill };

        public PerceptionKeysControl(IUserKeyGroup group)
        {
            Group = group;
            Controls.Add(_panel);
            RefreshKeys();
        }

        public IUserKeyGroup Group { get; private set; }

        /// <summary>While set, changes of the group are not shown.</summary>
        public bool BlockEvents { get; set; }

        public void RefreshKeys()
        {
            if (BlockEvents)
                return;
            _panel.Controls.Clear();
            foreach (IUserKey key in Group.UserKeys)
                _panel.Controls.Add(new Button { Text = key.Name, AutoSize = true });
        }
    }
}
