using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A combo box whose drop-down list opens wide enough for its longest item.</summary>
    public class ComboBox_AutoDropDownWidth : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            int width = Width;
            int scrollBar = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            foreach (object item in Items)
            {
                int itemWidth = TextRenderer.MeasureText(GetItemText(item), Font).Width + scrollBar;
                width = Math.Max(width, itemWidth);
            }
            DropDownWidth = width;
            base.OnDropDown(e);
        }
    }
}
