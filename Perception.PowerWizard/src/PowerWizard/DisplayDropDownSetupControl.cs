/*
 * Extends the provider tree with layout (overlapped or separated) and grid options, and limits the
 * listed providers to signal providers of certain types. The setup's DataProvidersSetup feeds the
 * base tree. The radio buttons and the grid checkbox are loaded from the setup with handlers
 * detached. After that, each change is written straight back into the setup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
	// ReSharper disable once InconsistentNaming
	/// <summary>
	/// Displays a dropdown control displaying the available data providers that can be used by the scope display.
	/// </summary>
	internal partial class DisplayDropDownSetupControl : DataProviderDropDownSetupControl
	{
		public DisplayDropDownSetupControl()
			: this(null, null)
		{
		}

		/// <summary>
		/// A null setup hands null to the base, which leaves the tree empty.
		/// </summary>
		public DisplayDropDownSetupControl(IPWDisplaySetup powerWizardDisplaySetup, IPWDataProvidersSource dataProvidersSource)
			: base(powerWizardDisplaySetup?.DataProvidersSetup, dataProvidersSource)
		{
			InitializeComponent();

			_powerWizardDisplaySetup = powerWizardDisplaySetup;
			toolTip.SetToolTip(tllLayout, Resources.IDS_TOOLTIP_SCOPE_OVERLAPPED_SEPERATED);
			toolTip.SetToolTip(rbOverlapped, Resources.IDS_TOOLTIP_SCOPE_OVERLAPPED);
			toolTip.SetToolTip(rbSeparated, Resources.IDS_TOOLTIP_SCOPE_SEPARATED);
			toolTip.SetToolTip(tllAppearance, Resources.IDS_TOOLTIP_SCOPE_APPEARANCE);
			toolTip.SetToolTip(cbShowGrid, Resources.IDS_TOOLTIP_SCOPE_GRID);
			toolTip.SetToolTip(tllTraces, Resources.IDS_TOOLTIP_SCOPE_TRACES);
		}

		protected override void InitSettings()
		{
			base.InitSettings();
			// base.InitSettings already calls the overridden HookUIControls, so the option
			// handlers stay attached on this early return. Each handler checks for a null setup
			// itself.
			if (_powerWizardDisplaySetup == null)
			{
				return;
			}

			// The handlers are detached so that loading these values does not write them back to
			// the setup.
			UnhookUIControls();
			rbOverlapped.Checked = _powerWizardDisplaySetup.Overlapped;
			rbSeparated.Checked = !_powerWizardDisplaySetup.Overlapped;
			cbShowGrid.Checked = _powerWizardDisplaySetup.ShowGrid;
			HookUIControls();
		}

		#region Event Handlers and setting hooking up/breaking down

		protected override void HookUIControls()
		{
			base.HookUIControls();
			rbOverlapped.CheckedChanged += rbCheckedChanged;
			rbSeparated.CheckedChanged += rbCheckedChanged;
			cbShowGrid.CheckedChanged += cbShowGrid_CheckedChanged;
		}

		protected override void UnhookUIControls()
		{
			base.UnhookUIControls();
			rbOverlapped.CheckedChanged -= rbCheckedChanged;
			rbSeparated.CheckedChanged -= rbCheckedChanged;
			cbShowGrid.CheckedChanged -= cbShowGrid_CheckedChanged;
		}

		#endregion

		/// <summary>
		/// Keeps only non-null signal providers of the seven listed types. A missing source gives
		/// an empty list rather than null.
		/// </summary>
		protected override IReadOnlyList<IPWDataProvider> GetAvailableDataProviders(IPWDataProvidersSource dataProvidersSource)
		{
			var availableDataProviders = new List<IPWDataProvider>();

			var signalDataProviders = dataProvidersSource?.AvailableSignalDataProviders;
			if (signalDataProviders != null)
			{
				foreach (var dataProvider in signalDataProviders)
				{
					if (dataProvider != null)
					{
						if ((dataProvider.SignalType == PWSignalType.Voltage)
						 || (dataProvider.SignalType == PWSignalType.Impulse)
						 || (dataProvider.SignalType == PWSignalType.Current)
						 || (dataProvider.SignalType == PWSignalType.Pressure)
						 || (dataProvider.SignalType == PWSignalType.Strain)
						 || (dataProvider.SignalType == PWSignalType.DeltaP)
						 || (dataProvider.SignalType == PWSignalType.DeltaT))
						{
							availableDataProviders.Add(dataProvider);
						}
					}
				}
			}

			return availableDataProviders;
		}


		protected override void SetReadOnly()
		{
			base.SetReadOnly();

			// Only the layout radio buttons follow the restrictions. cbShowGrid stays enabled
			// either way.
			rbOverlapped.Enabled = IsReadWrite();
			rbSeparated.Enabled = IsReadWrite();
		}

		#region Event Handlers and setting hooking up/breaking down
		
		private void cbShowGrid_CheckedChanged(object sender, EventArgs e)
		{
			if (_powerWizardDisplaySetup == null)
			{
				return;
			}

			_powerWizardDisplaySetup.ShowGrid = cbShowGrid.Checked;
		}

		private void rbCheckedChanged(object sender, EventArgs e)
		{
			var rb = sender as RadioButton;
			// Both radio buttons share this handler, and the one being unchecked also fires.
			// Skipping it means the setup is written once per switch.
			if (rb == null || !rb.Checked)
			{
				return;
			}

			if (_powerWizardDisplaySetup == null)
			{
				return;
			}

			_powerWizardDisplaySetup.Overlapped = rbOverlapped.Checked;
		}

		#endregion

		/// <summary>
		/// This field is null after the parameterless constructor, and every use checks for that.
		/// </summary>
		private IPWDisplaySetup _powerWizardDisplaySetup;
	}
}
