using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A menu item that checks like a radio button: checking it unchecks the other radio items of its menu.</summary>
    public class ToolStripMenuRadioButtonItem : ToolStripMenuItem
    {
        public ToolStripMenuRadioButtonItem()
        {
            CheckOnClick = true;
        }

        /// <summary>Items of the same group (any equal object) exclude each other; null groups the whole menu.</summary>
        public object Group { get; set; }

        protected override void OnCheckedChanged(System.EventArgs e)
        {
            base.OnCheckedChanged(e);
            if (!Checked || Owner == null)
                return;
            foreach (ToolStripItem item in Owner.Items)
            {
                var radio = item as ToolStripMenuRadioButtonItem;
                if (radio != null && radio != this && Equals(radio.Group, Group))
                    radio.Checked = false;
            }
        }
    }
}
