/*
 * Drives one acquisition group from four buttons: each click calls the group, and UpdateButtons
 * then re-reads the group's Running and Paused flags to enable only the buttons that fit the next
 * step. Setting Group also refreshes them, while SuspendUpdate holds the buttons in their last
 * state until a later refresh.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Controls.Aquisition_Control.Controls
{
    /// <summary>
    /// The acquisition task panel: Run, Pause, Stop and Trigger buttons acting on one acquisition group, enabled
    /// as the group's state allows; collapsed it shows its title only.
    /// </summary>
    public class AcquisitionUserControl : UserControl
    {
        private readonly Label _title = new Label { Dock = DockStyle.Top, Text = "Acquisition" };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button _run = new Button { Text = "Run", AutoSize = true };
        private readonly Button _pause = new Button { Text = "Pause", AutoSize = true };
        private readonly Button _stop = new Button { Text = "Stop", AutoSize = true };
        private readonly Button _trigger = new Button { Text = "Trigger", AutoSize = true };
        private CtrlGroup _group;
        private bool _collapsed;

        public AcquisitionUserControl()
        {
            _buttons.Controls.AddRange(new Control[] { _run, _pause, _stop, _trigger });
            // The buttons are added before the title so the title docks above them.
            Controls.Add(_buttons);
            Controls.Add(_title);
            // Run doubles as Resume while the group is paused; without a group the click does
            // nothing.
            _run.Click += (s, e) => { if (_group != null && _group.Paused) _group.Resume(); else _group?.Run(); UpdateButtons(); };
            _pause.Click += (s, e) => { _group?.Pause(); UpdateButtons(); };
            _stop.Click += (s, e) => { _group?.Stop(); UpdateButtons(); };
            // A trigger is not followed by UpdateButtons, so the enabled states stay as they were.
            _trigger.Click += (s, e) => _group?.Trigger();
            UpdateButtons();
        }

        /// <summary>The acquisition group the buttons act on; none disables them.</summary>
        public CtrlGroup Group
        {
            get { return _group; }
            set
            {
                _group = value;
                UpdateButtons();
            }
        }

        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                _collapsed = value;
                // Only the button row hides; the title stays visible.
                _buttons.Visible = !value;
            }
        }

        /// <summary>While set, the buttons are not brought up to date with the group.</summary>
        public bool SuspendUpdate { get; set; }

        public Font FontRunButton
        {
            get { return _run.Font; }
            set { _run.Font = value; }
        }

        public Font FontPauseButton
        {
            get { return _pause.Font; }
            set { _pause.Font = value; }
        }

        public Font FontStopButton
        {
            get { return _stop.Font; }
            set { _stop.Font = value; }
        }

        public Font FontTriggerButton
        {
            get { return _trigger.Font; }
            set { _trigger.Font = value; }
        }

        private void UpdateButtons()
        {
            // Clearing SuspendUpdate does not refresh by itself; the next click or Group
            // assignment does.
            if (SuspendUpdate)
                return;
            // Resulting states: no group disables all four; idle enables Run only; running enables
            // Pause, Stop and Trigger; running and paused enables Run, Stop and Trigger.
            bool running = _group != null && _group.Running;
            _run.Enabled = _group != null && (!running || _group.Paused);
            _pause.Enabled = running && !_group.Paused;
            _stop.Enabled = running;
            _trigger.Enabled = running;
        }
    }
}
