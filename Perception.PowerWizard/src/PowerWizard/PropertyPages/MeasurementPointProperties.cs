using System;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Property page of a measurement point: its name (the identifier its channels and formulas
    /// are named after).
    /// </summary>
    internal class MeasurementPointProperties : UserControl
    {
        readonly TextBox _textBoxName = new TextBox { Dock = DockStyle.Top };
        IPWMeasurementPoint _measurementPoint;

        public MeasurementPointProperties()
        {
            Controls.Add(_textBoxName);
            Height = _textBoxName.Height;
            // Renaming on Validated rather than TextChanged gives one rename when the box is left,
            // instead of one per keystroke.
            _textBoxName.Validated += OnNameValidated;
        }

        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
        {
            _measurementPoint = measurementPoint;
            _textBoxName.Text = measurementPoint?.Name ?? string.Empty;
            _textBoxName.Enabled = measurementPoint != null;
        }

        void OnNameValidated(object sender, EventArgs e)
        {
            // Blank names are ignored and the old name is kept. An unchanged name is not written.
            if (_measurementPoint != null && !string.IsNullOrWhiteSpace(_textBoxName.Text) && _measurementPoint.Name != _textBoxName.Text)
            {
                Deployer.Instance.BeginDeferDeploy();
                _measurementPoint.Name = _textBoxName.Text;
                Deployer.Instance.EndDeferDeploy();
            }
        }
    }
}
