using System;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Property page choosing the measurement method of a measurement point from the methods the
    /// setup's factory offers.
    /// </summary>
    internal class MeasurementMethodProperties : UserControl
    {
        readonly ComboBox _comboBoxMethod = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        IPWMeasurementPoint _measurementPoint;
        IPWSetup _powerWizardSetup;
        bool _filling;

        public MeasurementMethodProperties()
        {
            Controls.Add(_comboBoxMethod);
            // The page is exactly as tall as its single list.
            Height = _comboBoxMethod.Height;
            _comboBoxMethod.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        internal void SetupControl(IPWMeasurementPoint measurementPoint, IPWSetup powerWizardSetup)
        {
            _measurementPoint = measurementPoint;
            _powerWizardSetup = powerWizardSetup;

            // While _filling is set, clearing and reselecting the list never reassigns the point's
            // method.
            _filling = true;
            _comboBoxMethod.Items.Clear();
            var infos = powerWizardSetup?.MeasurementMethodFactory?.GetAvailableMeasurementMethodInfo();
            if (infos != null)
            {
                foreach (IPWMeasurementMethodInfo info in infos)
                {
                    _comboBoxMethod.Items.Add(new ComboItem<IPWMeasurementMethodInfo>(info, info?.Name));
                }
            }
            Type currentType = measurementPoint?.MeasurementMethod?.MeasurementMethodInfo?.MeasurementMethodType;
            // The current method is found by its type. With no current method, or none of that
            // type offered, nothing is selected.
            _comboBoxMethod.SelectedItem = _comboBoxMethod.Items.OfType<ComboItem<IPWMeasurementMethodInfo>>()
                .FirstOrDefault(i => currentType != null && i.Value?.MeasurementMethodType == currentType);
            // The list is disabled when there is no point or the factory offers no methods.
            _comboBoxMethod.Enabled = measurementPoint != null && _comboBoxMethod.Items.Count > 0;
            _filling = false;
        }

        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_filling || _measurementPoint == null)
            {
                return;
            }

            // With nothing selected, info is null and is passed on as it is.
            var info = (_comboBoxMethod.SelectedItem as ComboItem<IPWMeasurementMethodInfo>)?.Value;
            Deployer.Instance.BeginDeferDeploy();
            ClassicToCreatorConverter.AssignMeasurementInfoToMeasurementPoint(_measurementPoint, info, _powerWizardSetup);
            Deployer.Instance.EndDeferDeploy();
        }
    }
}
