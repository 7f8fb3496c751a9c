/*
 * Fills a drop-down with three acquisition mode objects, each built on the engine's acquisition
 * setup. It preselects the first one that reports matching the current setup, and the button calls
 * Apply on the selected one. Each SetupControl call disposes and drops the previous mode objects
 * before building new ones. With no wizard setup or no engine, the list stays empty and both
 * controls are disabled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Perception.Controls.Aquisition_Control.Controls;
using Perception.EngineCommon;
using Perception.ILO.Engine.Interfaces;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel that sets the recording mode of the acquisition: continuous, dual rate or single
    /// trigger. The list shows the mode the engine's acquisition setup is in; Apply stores the
    /// chosen one.
    /// </summary>
    internal class AcquisitionSetupControl : UserControl
    {
        readonly ComboBox _comboBoxMode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Button _buttonApply = new Button { Dock = DockStyle.Top, Text = "Apply" };

        public AcquisitionSetupControl()
        {
            Controls.Add(_buttonApply);
            // Added after the button so that, with both docked to the top, the list sits above it.
            Controls.Add(_comboBoxMode);
            _buttonApply.Click += OnApplyClick;
            // Mode objects that are disposable are released with the panel, not only when the list
            // is rebuilt.
            Disposed += (s, e) => ClearModes();
            SetupControl(null);
        }

        internal void SetupControl(IPWSetup powerWizardSetup)
        {
            ClearModes();

            // The engine is read only while a wizard setup is attached, so a null setup or a
            // missing engine both leave acquisitionSetup null.
            IAcquisitionSetup acquisitionSetup = powerWizardSetup != null ? EngineHelper.Engine?.AcquisitionSetup : null;
            if (acquisitionSetup != null)
            {
                _comboBoxMode.Items.Add(new AcquisitionModeSetup_Continuous(acquisitionSetup));
                _comboBoxMode.Items.Add(new AcquisitionModeSetup_Dual_Rate(acquisitionSetup));
                _comboBoxMode.Items.Add(new AcquisitionModeSetup_Single_Trigger(acquisitionSetup));
                // If no mode matches, the list has no selection and the Apply button then does
                // nothing.
                _comboBoxMode.SelectedItem = _comboBoxMode.Items.OfType<IAcquisitionModeSetup>().FirstOrDefault(m => m.MatchesCurrentSetup());
            }

            _comboBoxMode.Enabled = _buttonApply.Enabled = acquisitionSetup != null;
        }

        void ClearModes()
        {
            foreach (IDisposable mode in _comboBoxMode.Items.OfType<IDisposable>())
            {
                mode.Dispose();
            }
            _comboBoxMode.Items.Clear();
        }

        void OnApplyClick(object sender, EventArgs e)
        {
            (_comboBoxMode.SelectedItem as IAcquisitionModeSetup)?.Apply();
        }
    }
}
