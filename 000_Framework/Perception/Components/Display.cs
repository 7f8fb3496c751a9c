using System;
using System.Windows.Forms;
using AxTimeDisplayLib;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>A display component: the engine's time display under the user's name for it.</summary>
    public class Display : UserControl, IDisplay
    {
        private readonly AxTimeDisplay _timeDisplay = new AxTimeDisplay { Dock = DockStyle.Fill };

        public Display(string userName)
        {
            UserName = userName;
            Name = userName;
            Controls.Add(_timeDisplay);
            _timeDisplay.ActiveTraceChanged += (s, e) => ActiveTraceChanged?.Invoke(this, e);
        }

        public event EventHandler ActiveTraceChanged;

        public string UserName { get; set; }

        public AxTimeDisplay TimeDisplay { get { return _timeDisplay; } }
    }
}
