using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A combo box whose drop-down list opens wide enough for its longest item.</summary>
    public class ComboBox_AutoDropDownWidth : ComboBox
    {
        private Color _borderColor = Color.Empty;

        /// <summary>The colour of a one-pixel frame drawn around the box (none unless set).</summary>
        public Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                // The frame is painted by the parent, not by the box, so the parent is the one
                // invalidated.
                Parent?.Invalidate(Bounds);
            }
        }

        /// <summary>Disposes the items that hold resources, then empties the list.</summary>
        public void DisposeAndClearItems()
        {
            // Items that are not IDisposable are only removed.
            foreach (object item in Items)
                (item as IDisposable)?.Dispose();
            Items.Clear();
        }

        private Control _paintedParent;

        /// <summary>
        /// Moves the paint handler from the old parent to the new one, so a former parent never
        /// keeps drawing this box's frame.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (_paintedParent != null)
                _paintedParent.Paint -= ParentPaint;
            _paintedParent = Parent;
            if (_paintedParent != null)
                _paintedParent.Paint += ParentPaint;
        }

        private void ParentPaint(object sender, PaintEventArgs e)
        {
            // An empty colour means no frame, and a hidden box gets none. The frame lies one pixel
            // outside the box.
            if (!_borderColor.IsEmpty && Visible)
                ControlPaint.DrawBorder(e.Graphics, Rectangle.Inflate(Bounds, 1, 1), _borderColor, ButtonBorderStyle.Solid);
        }

        protected override void OnDropDown(EventArgs e)
        {
            // The list is never narrower than the box. With a 120-pixel box, a 150-pixel item and
            // a 17-pixel scroll bar, the list is 167 wide.
            int width = Width;
            // The scroll bar shows only when the items outnumber MaxDropDownItems, and only then
            // is its width counted.
            int scrollBar = Items.Count > MaxDropDownItems ? SystemInformation.VerticalScrollBarWidth : 0;
            foreach (object item in Items)
            {
                int itemWidth = TextRenderer.MeasureText(GetItemText(item), Font).Width + scrollBar;
                width = Math.Max(width, itemWidth);
            }
            DropDownWidth = width;
            // The width is set before the base call, so the list opens at it.
            base.OnDropDown(e);
        }
    }
}
