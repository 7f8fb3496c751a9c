using System.Windows.Forms;
using PerceptionCommon;

namespace Perception.NavigatorTrees
{
    /// <summary>Picks one engine channel from those it lists, restricted to an amplifier kind.</summary>
    public class ChannelSelector : UserControl
    {
        private readonly ComboBox _box = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public ChannelSelector()
        {
            Controls.Add(_box);
        }

        public AmplifierType Filter { get; set; }

        public object SelectedChannel
        {
            get { return _box.SelectedItem; }
            set { _box.SelectedItem = value; }
        }

        /// <summary>Lets the user pick a channel: opens the list.</summary>
        public void SelectChannel()
        {
            if (_box.IsHandleCreated && _box.Items.Count > 0)
                _box.DroppedDown = true;
        }
    }
}
