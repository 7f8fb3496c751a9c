using System;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Property page choosing how the cycles of a measurement point are found: a cycle provider
    /// of the setup's cycle detector manager; a link provider takes the cycles of another
    /// measurement point, chosen in the second list.
    /// </summary>
    internal class CycleDetectorSetupProperties : UserControl
    {
        readonly ComboBox _comboBoxProvider = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly ComboBox _comboBoxLink = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        IPWMeasurementPoint _measurementPoint;
        IPWSetup _powerWizardSetup;
        bool _filling;

        public CycleDetectorSetupProperties()
        {
            // With Dock Top the control added last sits on top, so the provider list shows above
            // the link list.
            Controls.Add(_comboBoxLink);
            Controls.Add(_comboBoxProvider);
            Height = _comboBoxProvider.Height + _comboBoxLink.Height;
            _comboBoxProvider.SelectedIndexChanged += OnProviderChanged;
            _comboBoxLink.SelectedIndexChanged += OnLinkChanged;
        }

        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
        {
            _measurementPoint = measurementPoint;
            _powerWizardSetup = powerWizardSetup;

            // Clearing and selecting items raise SelectedIndexChanged; _filling keeps the handlers
            // from changing the measurement point meanwhile.
            _filling = true;
            _comboBoxProvider.Items.Clear();
            var infos = powerWizardSetup?.CycleDetectorManager?.AvailableProviders;
            if (infos != null)
            {
                foreach (IPWCycleProviderInfo info in infos)
                {
                    _comboBoxProvider.Items.Add(new ComboItem<IPWCycleProviderInfo>(info, info?.Name));
                }
            }
            // Providers are matched by type, not by instance; without a current provider or a
            // matching type nothing is selected.
            Type currentType = measurementPoint?.CycleProvider?.Information?.ProviderType;
            _comboBoxProvider.SelectedItem = _comboBoxProvider.Items.OfType<ComboItem<IPWCycleProviderInfo>>()
                .FirstOrDefault(i => currentType != null && i.Value?.ProviderType == currentType);

            _comboBoxLink.Items.Clear();
            var points = powerWizardSetup?.Diagram?.SortedMeasurementPoints;
            if (points != null)
            {
                // The point itself is left out, so it cannot be linked to its own cycles.
                foreach (IPWMeasurementPoint point in points.Where(p => p != measurementPoint))
                {
                    _comboBoxLink.Items.Add(new ComboItem<IPWMeasurementPoint>(point, point.Identifier));
                }
            }
            IPWMeasurementPoint link = (measurementPoint?.CycleProvider as IPWCycleProviderLink)?.Link;
            _comboBoxLink.SelectedItem = _comboBoxLink.Items.OfType<ComboItem<IPWMeasurementPoint>>().FirstOrDefault(i => i.Value == link);

            _comboBoxProvider.Enabled = measurementPoint != null && _comboBoxProvider.Items.Count > 0;
            // The link list is shown only while the current provider is a link provider.
            _comboBoxLink.Visible = measurementPoint?.CycleProvider is IPWCycleProviderLink;
            _filling = false;
        }

        void OnProviderChanged(object sender, EventArgs e)
        {
            if (_filling || _measurementPoint == null)
            {
                return;
            }

            var info = (_comboBoxProvider.SelectedItem as ComboItem<IPWCycleProviderInfo>)?.Value;
            Deployer.Instance.BeginDeferDeploy();
            // Every choice creates a fresh provider from the manager and replaces the old one,
            // dropping any link it held.
            _measurementPoint.CycleProvider = info != null ? _powerWizardSetup?.CycleDetectorManager?.CreateCycleProvider(info) : null;
            Deployer.Instance.EndDeferDeploy();
            // Reloads both lists, so the link list shows or hides for the new provider and the
            // selections match the measurement point.
            SetupControl(_measurementPoint, _powerWizardSetup);
        }

        void OnLinkChanged(object sender, EventArgs e)
        {
            // Link choices are ignored unless the current provider is a link provider.
            if (_filling || !(_measurementPoint?.CycleProvider is IPWCycleProviderLink cycleLink))
            {
                return;
            }

            Deployer.Instance.BeginDeferDeploy();
            cycleLink.Link = (_comboBoxLink.SelectedItem as ComboItem<IPWMeasurementPoint>)?.Value;
            Deployer.Instance.EndDeferDeploy();
        }
    }
}
