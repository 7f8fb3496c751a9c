// Stand-in for DevExpress.Utils.Menu.DXMenuItem (DevExpress.Utils library): a context menu entry.
using System;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem()
        {
        }

        public DXMenuItem(string caption, EventHandler click)
        {
            Caption = caption;
            if (click != null)
                Click += click;
        }

        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }

        public event EventHandler Click;

        public void PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}
