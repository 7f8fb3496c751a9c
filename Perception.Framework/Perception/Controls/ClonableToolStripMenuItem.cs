using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>A menu item of a component's context menu that the program's main menu shows as a copy (Clone) acting the same.</summary>
    public class ClonableToolStripMenuItem : ToolStripMenuItem
    {
        /// <summary>A new item with the text, image, state and shortcut of this one; clicking it clicks this one.</summary>
        public ToolStripMenuItem Clone()
        {
            var clone = new ToolStripMenuItem(Text, Image)
            {
                Name = Name,
                Enabled = Enabled,
                Checked = Checked,
                CheckOnClick = CheckOnClick,
                ShortcutKeys = ShortcutKeys,
                ToolTipText = ToolTipText,
                Tag = Tag,
            };
            clone.Click += (sender, e) => PerformClick();
            foreach (ToolStripItem item in DropDownItems)
            {
                var clonable = item as ClonableToolStripMenuItem;
                if (clonable != null)
                    clone.DropDownItems.Add(clonable.Clone());
                else if (item is ToolStripSeparator)
                    clone.DropDownItems.Add(new ToolStripSeparator());
            }
            return clone;
        }
    }
}
