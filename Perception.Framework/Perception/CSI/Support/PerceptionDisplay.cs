using System.Windows.Forms;
using Perception.Components;

namespace Perception.CSI.Support
{
    /// <summary>A display component placed on a sheet: the program's Display, filling the control.</summary>
    public class PerceptionDisplay : UserControl
    {
        private readonly Display _display = new Display(string.Empty) { Dock = DockStyle.Fill };

        public PerceptionDisplay()
        {
            Controls.Add(_display);
        }

        public Display pDisplay { get { return _display; } }

        public string UserName
        {
            get { return _display.UserName; }
            set { _display.UserName = value; }
        }
    }
}
