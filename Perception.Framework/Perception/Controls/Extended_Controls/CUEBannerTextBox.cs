using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A text box that shows a grey hint (cue banner) while it is empty and not focused.</summary>
    public class CUEBannerTextBox : TextBox
    {
        private string _cueBannerText = string.Empty;

        public string CUEBannerText
        {
            get { return _cueBannerText; }
            set
            {
                // A null hint is stored as empty, so the Length check below never meets null.
                _cueBannerText = value ?? string.Empty;
                Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The native paint runs first. Otherwise it would draw over the hint, which only shows
            // while the box is empty and unfocused and a hint is set.
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && _cueBannerText.Length > 0)
                using (Graphics g = CreateGraphics())
                    TextRenderer.DrawText(g, _cueBannerText, Font, ClientRectangle, SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }
}
