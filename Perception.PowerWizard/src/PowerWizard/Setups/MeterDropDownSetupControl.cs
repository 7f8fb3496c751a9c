using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The setup page of a meter component: the providers shown (the providers of the setup and
    /// of the active data sources), the number of meter columns, whether all meters show, and,
    /// where the meter may follow a display's review cursor, the name of that display.
    /// </summary>
    internal class MeterDropDownSetupControl : DataProviderDropDownSetupControl
    {
        readonly IPWMeterSetup _meterSetup;
        readonly IPWDataSourceManager _dataSourceManager;
        /// <summary>
        /// The column count is limited to 1 to 20.
        /// </summary>
        readonly NumericUpDown _numericColumns = new NumericUpDown { Minimum = 1, Maximum = 20, Value = 1 };
        readonly CheckBox _checkBoxShowAll = new CheckBox { AutoSize = true, Text = "Show all" };
        readonly TextBox _textBoxLinkedDisplay = new TextBox { Width = 160 };

        public MeterDropDownSetupControl(IPWMeterSetup meterSetup, IPWDataProvidersSource dataProvidersSource, bool showLinkSetting, IPWDataSourceManager dataSourceManager)
            : base(meterSetup?.DataProvidersSetup, dataProvidersSource)
        {
            _meterSetup = meterSetup;
            _dataSourceManager = dataSourceManager;

            var options = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            options.Controls.Add(new Label { Text = "Columns", AutoSize = true });
            options.Controls.Add(_numericColumns);
            options.Controls.Add(_checkBoxShowAll);
            // Without the link setting the box stays hidden, but InitSettings still fills it with
            // the setup's name, so OnOptionChanged writes that name back unchanged.
            if (showLinkSetting)
            {
                options.Controls.Add(new Label { Text = "Linked display", AutoSize = true });
                options.Controls.Add(_textBoxLinkedDisplay);
            }
            Controls.Add(options);
        }

        protected override void InitSettings()
        {
            base.InitSettings();
            if (_meterSetup == null)
            {
                return;
            }

            // The handlers are unhooked while filling, so setting each control does not write a
            // half-loaded state back into the setup.
            UnhookUIControls();
            // The value is clamped first because NumericUpDown.Value throws outside
            // Minimum..Maximum. For example, 0 columns shows as 1 and 25 shows as 20.
            _numericColumns.Value = Math.Max(_numericColumns.Minimum, Math.Min(_numericColumns.Maximum, _meterSetup.NumberOfColumns));
            _checkBoxShowAll.Checked = _meterSetup.ShowAll;
            _textBoxLinkedDisplay.Text = _meterSetup.LinkedDisplayName ?? string.Empty;
            HookUIControls();
        }

        /// <summary>
        /// The setup's providers and those of the active data sources.
        /// </summary>
        protected override IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
        {
            return DataProviderHelper.AddAvailableActiveDatasourcesDataProviders(_dataSourceManager, base.GetAvailableDataProviders(dataProvidersSource));
        }

        protected override void HookUIControls()
        {
            base.HookUIControls();
            _numericColumns.ValueChanged += OnOptionChanged;
            _checkBoxShowAll.CheckedChanged += OnOptionChanged;
            _textBoxLinkedDisplay.TextChanged += OnOptionChanged;
        }

        protected override void UnhookUIControls()
        {
            base.UnhookUIControls();
            _numericColumns.ValueChanged -= OnOptionChanged;
            _checkBoxShowAll.CheckedChanged -= OnOptionChanged;
            _textBoxLinkedDisplay.TextChanged -= OnOptionChanged;
        }

        void OnOptionChanged(object sender, EventArgs e)
        {
            if (_meterSetup == null)
            {
                return;
            }

            // Any option change writes all three values. A column count clamped in InitSettings is
            // therefore stored on the first change.
            _meterSetup.NumberOfColumns = (int)_numericColumns.Value;
            _meterSetup.ShowAll = _checkBoxShowAll.Checked;
            _meterSetup.LinkedDisplayName = _textBoxLinkedDisplay.Text;
        }
    }
}
