using System;
using System.Windows.Forms;
using AxTimeDisplayLib;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>A display component: the engine's time display under the user's name for it.</summary>
    public class Display : SheetComponent, IDisplay, IComponentAcquisitionState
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

        public AxTimeDisplay TimeDisplay { get { return _timeDisplay; } }

        /// <summary>How the display follows the acquisition.</summary>
        public TimeView.AcquisitionView AcquisitionView { get; set; }

        /// <summary>Whether an acquisition is running (shown live) as last told.</summary>
        public bool Acquiring { get; private set; }

        public void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            Acquiring = Running != 0 || OneShot != 0;
        }
    }
}
