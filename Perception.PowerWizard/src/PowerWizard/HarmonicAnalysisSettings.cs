/*
 * A dialog for choosing, from a list of channels, those whose harmonics are computed, and for
 * entering the rated fundamental frequency. The constructor lists the channels in the given order,
 * checking those already in the selected collection. Closing with OK parses the frequency and,
 * when a selected collection was given, replaces its contents with the checked channels. Any other
 * close leaves both the collection and the frequency property unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Perception.Core;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The harmonic analysis settings of a measurement point: the channels whose harmonics are computed and the
    /// rated fundamental frequency. On OK the selected channels replace the given collection's items.
    /// </summary>
    public class HarmonicAnalysisSettings : Form
    {
        private readonly CheckedListBox _channels = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly TextBox _frequency = new TextBox { Dock = DockStyle.Right, Width = 100 };
        private readonly List<IPWChannel> _available;
        private readonly RangeObservableCollection<IPWChannel> _selected;

        public HarmonicAnalysisSettings(List<IPWChannel> availableChannels, RangeObservableCollection<IPWChannel> selectedChannels,
            double harmonicsRatedFundamentalFrequency, string measurementPointIdentifier)
        {
            _available = availableChannels ?? new List<IPWChannel>();
            _selected = selectedChannels;
            HarmonicsRatedFundamentalFrequency = harmonicsRatedFundamentalFrequency;
            Text = measurementPointIdentifier ?? string.Empty;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(320, 300);

            // Items are added in the order of _available, so checklist index i is channel
            // _available[i], which OnFormClosing relies on. A channel shows its UserName, or its
            // Name when that is null.
            foreach (IPWChannel channel in _available)
                _channels.Items.Add(channel.UserName ?? channel.Name, selectedChannels != null && selectedChannels.Contains(channel));
            _frequency.Text = harmonicsRatedFundamentalFrequency.ToString(CultureInfo.CurrentCulture);

            var frequencyPanel = new Panel { Dock = DockStyle.Top, Height = 26 };
            frequencyPanel.Controls.Add(new Label { Text = "Hz", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight });
            frequencyPanel.Controls.Add(_frequency);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // Docking is laid out from the last added control back. The button row therefore takes
            // the bottom, the frequency panel the top, and the channel list fills the rest. In the
            // panel, the text box likewise docks right before the Hz label fills the remaining
            // space.
            Controls.Add(_channels);
            Controls.Add(frequencyPanel);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public double HarmonicsRatedFundamentalFrequency { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            double frequency;
            // Text that is not a number in the current culture, or a value of 0 or less, cancels
            // the close and keeps the dialog open. "50" is accepted; "-50" and "abc" are not.
            if (!double.TryParse(_frequency.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out frequency) || frequency <= 0)
            {
                e.Cancel = true;
                return;
            }
            HarmonicsRatedFundamentalFrequency = frequency;
            if (_selected == null)
                return;
            var checkedChannels = new List<IPWChannel>();
            for (int i = 0; i < _available.Count; i++)
                if (_channels.GetItemChecked(i))
                    checkedChannels.Add(_available[i]);
            // Clear and AddRange replace the items of the same collection object, so holders of
            // this collection see the new selection.
            _selected.Clear();
            _selected.AddRange(checkedChannels);
        }
    }
}
