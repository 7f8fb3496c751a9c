/*
 * A preferences panel of checkboxes that edits a working copy of the default set of optional
 * formulas, and keeps the boxes and that copy in step in both directions. A checkbox handler adds
 * or removes its formula through AddRemoveOptionalFormulas. The collection's change event then
 * reruns SetupUI, which redraws every box from the set, so a single click can re-enter the
 * handlers several times before it settles. The copy is filled from Preferences on construction,
 * from the factory default in Default, and again whenever the preference changes. Apply writes it
 * back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Controls.Extended_Controls;
using Perception.Core;
using Perception.Core.ExtensionMethods;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
	public class OptionalAnalysisPreferencesSettings : UserControl
	{
		/// <summary>
		/// The working set the boxes mirror. It is non-null from construction until disposal, and
		/// null afterwards, when every method that touches it either skips or clears.
		/// </summary>
		private ObservableCollection<PWOptionalFormulas> _optionalFormulas;

		private IContainer components;

		private ToolTip toolTip;

		private TransparentLinedLabel tllFormulas;

		private CheckBox cbFormulaFundamentalRMS;

		private CheckBox cbFormulaPhiAndCosPhi;

		private CheckBox cbFormulaPhasors;

		private CheckBox cbFormulaSpaceVectors;

		private PictureBox pbFormulaPhiAndCosPhi;

		private PictureBox pbFormulaFundamentalRMS;

		/// <summary>
		/// These five boxes are protected, unlike the first four, so a subclass that overrides
		/// SetupUI can still set them.
		/// </summary>
		protected CheckBox cbFormulaHarmonicAnalysis;

		protected CheckBox cbFormulaTorqueRipple;

		protected CheckBox cbFormulaHarmonicPowerAndRMS;

		protected CheckBox cbFormulaMeasurementUncertainty;

		protected CheckBox cbFormulaDQ0;

		/// <summary>
		/// Order matters: the checkbox handlers are hooked before the collection is set, so the
		/// first SetupUI pass already applies the dependency rules to the loaded set.
		/// </summary>
		public OptionalAnalysisPreferencesSettings()
		{
			// The designer fields must exist before InitUI and HookUIControls touch them.
			InitializeComponent();
			InitUI();
			HookUIControls();
			// Works on a copy, so edits reach the preferences only through Apply.
			SetOptionalFormulas(new ObservableCollection<PWOptionalFormulas>(Preferences.Instance.OptionalFormulasDefault));
			SetupUI();
			// A preference change made elsewhere reloads this panel. OnDisposed removes the
			// subscription again.
			Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
			Disposed += OnDisposed;
		}

		/// <summary>
		/// Preferences outlives this control, so its handler must be removed here. UI handlers go
		/// first so that clearing the collection and unchecking every box does not run them.
		/// </summary>
		private void OnDisposed(object sender, EventArgs e)
		{
			UnhookUIControls();
			SetOptionalFormulas(null);
			Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
		}

		private void InitUI()
		{
			this.InvokeOnUI(delegate
			{
				tllFormulas.LineColor = ColorHelper.SELDAVIK_DARK_BLUE;
				tllFormulas.LineShadowColor = ColorHelper.SELDAVIK_NAVY_BLUE;
				// Both info icons are resized to 16 by 16, and both carry the same latency
				// tooltip.
				pbFormulaFundamentalRMS.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				pbFormulaPhiAndCosPhi.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
				toolTip.SetToolTip(cbFormulaFundamentalRMS, Resources.IDS_TOOLTIP_FORMULA_FUNDAMENTALRMS);
				toolTip.SetToolTip(pbFormulaFundamentalRMS, Resources.IDS_TOOLTIP_LATENCY);
				// The resource strings take the line break as argument {0}.
				string text = string.Format(Resources.IDS_TOOLTIP_FORMULA_PHIANDCOSPHI, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaPhiAndCosPhi, text);
				toolTip.SetToolTip(pbFormulaPhiAndCosPhi, Resources.IDS_TOOLTIP_LATENCY);
				text = string.Format(Resources.IDS_TOOLTIP_FORMULA_PHASORS, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaPhasors, text);
				text = string.Format(Resources.IDS_TOOLTIP_FORMULA_SPACEVECTORS, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaSpaceVectors, text);
				text = string.Format(Resources.IDS_TOOLTIP_FORMULA_HARMONIC_POWER_RMS, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaHarmonicPowerAndRMS, text);
				cbFormulaHarmonicPowerAndRMS.Enabled = true;
				text = string.Format(Resources.IDS_TOOLTIP_FORMULA_MU, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaMeasurementUncertainty, text);
				text = string.Format(Resources.IDS_TOOLTIP_FORMULA_DQ0, Environment.NewLine);
				toolTip.SetToolTip(cbFormulaDQ0, text);
			});
		}

		/// <summary>
		/// With a null collection every box ends up unchecked. Handlers are hooked after
		/// construction, so each assignment that changes a box can add to or remove from the
		/// collection and re-enter here through CollectionChanged.
		/// </summary>
		protected virtual void SetupUI()
		{
			// Every box in this pass reads from one reference. Example: loading
			// {MeasurementUncertainty} onto unchecked boxes sets that box true, and its handler
			// then checks FundamentalRMS and PhiAndCosPhi, which adds both entries. The set ends
			// as three entries, each add re-entering this method once.
			ObservableCollection<PWOptionalFormulas> optionalFormulas = _optionalFormulas;
			// A box that already holds the target value raises no CheckedChanged, so the nested
			// passes end once boxes and set agree.
			cbFormulaFundamentalRMS.Checked = optionalFormulas?.Contains(PWOptionalFormulas.FundamentalRMS) ?? false;
			cbFormulaPhiAndCosPhi.Checked = optionalFormulas?.Contains(PWOptionalFormulas.PhiAndCosPhi) ?? false;
			cbFormulaPhasors.Checked = optionalFormulas?.Contains(PWOptionalFormulas.Phasors) ?? false;
			cbFormulaSpaceVectors.Checked = optionalFormulas?.Contains(PWOptionalFormulas.SpaceVectors) ?? false;
			cbFormulaHarmonicAnalysis.Checked = optionalFormulas?.Contains(PWOptionalFormulas.HarmonicAnalysis) ?? false;
			cbFormulaTorqueRipple.Checked = optionalFormulas?.Contains(PWOptionalFormulas.TorqueRipple) ?? false;
			cbFormulaHarmonicPowerAndRMS.Checked = optionalFormulas?.Contains(PWOptionalFormulas.HarmonicPowerAndRMS) ?? false;
			cbFormulaMeasurementUncertainty.Checked = optionalFormulas?.Contains(PWOptionalFormulas.MeasurementUncertainty) ?? false;
			cbFormulaDQ0.Checked = optionalFormulas?.Contains(PWOptionalFormulas.dqtransforms) ?? false;
		}

		/// <summary>
		/// A null collection makes this a no-op. The Contains check keeps entries unique, and
		/// removing an absent entry changes nothing.
		/// </summary>
		private void AddRemoveOptionalFormulas(PWOptionalFormulas optionalFormula, bool add)
		{
			ObservableCollection<PWOptionalFormulas> optionalFormulas = _optionalFormulas;
			if (optionalFormulas == null)
			{
				return;
			}
			if (add)
			{
				if (!optionalFormulas.Contains(optionalFormula))
				{
					// Adding raises CollectionChanged, and that redraws every box while the
					// calling handler is still running.
					optionalFormulas.Add(optionalFormula);
				}
			}
			else
			{
				// A real removal also raises CollectionChanged and a redraw. Removing an absent
				// entry raises nothing.
				optionalFormulas.Remove(optionalFormula);
			}
		}

		/// <summary>
		/// The old collection is detached first so its later changes no longer redraw this panel.
		/// </summary>
		private void SetOptionalFormulas(ObservableCollection<PWOptionalFormulas> optionalFormulas)
		{
			if (_optionalFormulas != null)
			{
				_optionalFormulas.CollectionChanged -= OptionalFormulas_CollectionChanged;
			}
			_optionalFormulas = optionalFormulas;
			if (_optionalFormulas != null)
			{
				_optionalFormulas.CollectionChanged += OptionalFormulas_CollectionChanged;
			}
			// This runs even for null, so clearing the set also unchecks all boxes.
			SetupUI();
		}

		/// <summary>
		/// Must stay the mirror of UnhookUIControls. A handler left attached would still run when
		/// disposal unchecks every box.
		/// </summary>
		private void HookUIControls()
		{
			cbFormulaFundamentalRMS.CheckedChanged += cbFormulaFundamentalRMS_CheckedChanged;
			cbFormulaPhiAndCosPhi.CheckedChanged += cbFormulaPhiAndCosPhi_CheckedChanged;
			cbFormulaPhasors.CheckedChanged += cbFormulaPhasors_CheckedChanged;
			cbFormulaSpaceVectors.CheckedChanged += cbFormulaSpaceVectors_CheckedChanged;
			cbFormulaHarmonicAnalysis.CheckedChanged += cbFormulaHarmonicAnalysis_CheckedChanged;
			cbFormulaTorqueRipple.CheckedChanged += cbFormulaTorqueRipple_CheckedChanged;
			cbFormulaHarmonicPowerAndRMS.CheckedChanged += cbFormulaHarmonicPowerAndRMS_CheckedChanged;
			cbFormulaMeasurementUncertainty.CheckedChanged += cbFormulaMeasurementUncertainty_CheckedChanged;
			cbFormulaDQ0.CheckedChanged += cbFormulaDQ0_CheckedChanged;
		}

		private void UnhookUIControls()
		{
			cbFormulaFundamentalRMS.CheckedChanged -= cbFormulaFundamentalRMS_CheckedChanged;
			cbFormulaPhiAndCosPhi.CheckedChanged -= cbFormulaPhiAndCosPhi_CheckedChanged;
			cbFormulaPhasors.CheckedChanged -= cbFormulaPhasors_CheckedChanged;
			cbFormulaSpaceVectors.CheckedChanged -= cbFormulaSpaceVectors_CheckedChanged;
			cbFormulaHarmonicAnalysis.CheckedChanged -= cbFormulaHarmonicAnalysis_CheckedChanged;
			cbFormulaTorqueRipple.CheckedChanged -= cbFormulaTorqueRipple_CheckedChanged;
			cbFormulaHarmonicPowerAndRMS.CheckedChanged -= cbFormulaHarmonicPowerAndRMS_CheckedChanged;
			cbFormulaMeasurementUncertainty.CheckedChanged -= cbFormulaMeasurementUncertainty_CheckedChanged;
			cbFormulaDQ0.CheckedChanged -= cbFormulaDQ0_CheckedChanged;
		}

		/// <summary>
		/// Any kind of change, whether add, remove or reset, redraws the whole panel rather than
		/// just one box.
		/// </summary>
		private void OptionalFormulas_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SetupUI();
		}

		/// <summary>
		/// FundamentalRMS and PhiAndCosPhi are prerequisites of Phasors, HarmonicPowerAndRMS and
		/// MeasurementUncertainty. Clearing either one clears those three. Their handlers act only
		/// when checked, so the cascade stops there.
		/// </summary>
		private void cbFormulaFundamentalRMS_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.FundamentalRMS, cbFormulaFundamentalRMS.Checked);
			// Example: unchecking FundamentalRMS while Phasors is set removes FundamentalRMS and
			// redraws, with Phasors still checked. The next lines then uncheck Phasors, whose
			// handler removes it and checks nothing, since it acts only on a check.
			if (!cbFormulaFundamentalRMS.Checked)
			{
				cbFormulaHarmonicPowerAndRMS.Checked = false;
				cbFormulaPhasors.Checked = false;
				cbFormulaMeasurementUncertainty.Checked = false;
			}
		}

		private void cbFormulaPhiAndCosPhi_CheckedChanged(object sender, EventArgs e)
		{
			// Same cascade as FundamentalRMS, just with the three dependents cleared in a
			// different order.
			AddRemoveOptionalFormulas(PWOptionalFormulas.PhiAndCosPhi, cbFormulaPhiAndCosPhi.Checked);
			if (!cbFormulaPhiAndCosPhi.Checked)
			{
				cbFormulaMeasurementUncertainty.Checked = false;
				cbFormulaPhasors.Checked = false;
				cbFormulaHarmonicPowerAndRMS.Checked = false;
			}
		}

		/// <summary>
		/// Checking a dependent formula checks both prerequisites. This is the reverse of the rule
		/// in the prerequisite handlers.
		/// </summary>
		private void cbFormulaPhasors_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.Phasors, cbFormulaPhasors.Checked);
			// Unchecking Phasors leaves both prerequisites checked. When they are already checked,
			// setting them true again raises no event.
			if (cbFormulaPhasors.Checked)
			{
				cbFormulaFundamentalRMS.Checked = true;
				cbFormulaPhiAndCosPhi.Checked = true;
			}
		}

		/// <summary>
		/// Space vectors, harmonic analysis, torque ripple and dq transforms have no prerequisites
		/// here, so their handlers only copy their box into the set.
		/// </summary>
		private void cbFormulaSpaceVectors_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.SpaceVectors, cbFormulaSpaceVectors.Checked);
		}

		private void cbFormulaHarmonicAnalysis_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.HarmonicAnalysis, cbFormulaHarmonicAnalysis.Checked);
		}

		private void cbFormulaTorqueRipple_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.TorqueRipple, cbFormulaTorqueRipple.Checked);
		}

		private void cbFormulaHarmonicPowerAndRMS_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.HarmonicPowerAndRMS, cbFormulaHarmonicPowerAndRMS.Checked);
			// Same prerequisite rule as Phasors.
			if (cbFormulaHarmonicPowerAndRMS.Checked)
			{
				cbFormulaFundamentalRMS.Checked = true;
				cbFormulaPhiAndCosPhi.Checked = true;
			}
		}

		private void cbFormulaMeasurementUncertainty_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.MeasurementUncertainty, cbFormulaMeasurementUncertainty.Checked);
			// Same prerequisite rule as Phasors.
			if (cbFormulaMeasurementUncertainty.Checked)
			{
				cbFormulaFundamentalRMS.Checked = true;
				cbFormulaPhiAndCosPhi.Checked = true;
			}
		}

		private void cbFormulaDQ0_CheckedChanged(object sender, EventArgs e)
		{
			AddRemoveOptionalFormulas(PWOptionalFormulas.dqtransforms, cbFormulaDQ0.Checked);
		}

		/// <summary>
		/// The working set is replaced with a copy of the new preference value and redrawn.
		/// </summary>
		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
			// Any other preference change is ignored.
			if (propertyName == "OptionalFormulasDefault")
			{
				SetOptionalFormulas(new ObservableCollection<PWOptionalFormulas>(Preferences.Instance.OptionalFormulasDefault));
			}
		}

		/// <summary>
		/// Requires a non-null collection, which holds from construction until disposal. The list
		/// copy keeps later edits in this panel out of the saved preference.
		/// </summary>
		public void Apply()
		{
			// Entries keep the order in which they were added to the working set.
			Preferences.Instance.OptionalFormulasDefault = new List<PWOptionalFormulas>(_optionalFormulas);
			// dq transforms switch on the motor and position defaults. Nothing here switches them
			// off again.
			if (_optionalFormulas.Contains(PWOptionalFormulas.dqtransforms))
			{
				Preferences.Instance.ShowMotorPropertiesDefault = true;
				Preferences.Instance.ShowReferencePulseAndPositionSettingsDefault = true;
			}
		}

		/// <summary>
		/// Only the panel's working set changes. The preferences keep their value until Apply.
		/// </summary>
		public void Default()
		{
			// This goes through SetOptionalFormulas with the handlers attached, so the dependency
			// rules run on the loaded set. A dependent without its prerequisites gains them before
			// the panel settles.
			SetOptionalFormulas(new ObservableCollection<PWOptionalFormulas>(Preferences.OptionalFormulasFactoryDefault));
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip, so disposing it releases the tooltip as well.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts and layout come from the control's resource file, looked up by each field's name.
		/// The order of the Controls.Add calls sets the z-order, and ResumeLayout(false) defers the
		/// layout pass.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionalAnalysisPreferencesSettings));
			toolTip = new ToolTip(components);
			cbFormulaFundamentalRMS = new CheckBox();
			cbFormulaPhiAndCosPhi = new CheckBox();
			cbFormulaPhasors = new CheckBox();
			cbFormulaSpaceVectors = new CheckBox();
			pbFormulaPhiAndCosPhi = new PictureBox();
			pbFormulaFundamentalRMS = new PictureBox();
			cbFormulaHarmonicAnalysis = new CheckBox();
			tllFormulas = new TransparentLinedLabel();
			cbFormulaTorqueRipple = new CheckBox();
			cbFormulaHarmonicPowerAndRMS = new CheckBox();
			cbFormulaMeasurementUncertainty = new CheckBox();
			cbFormulaDQ0 = new CheckBox();
			((ISupportInitialize)pbFormulaPhiAndCosPhi).BeginInit();
			((ISupportInitialize)pbFormulaFundamentalRMS).BeginInit();
			SuspendLayout();
			resources.ApplyResources(cbFormulaFundamentalRMS, "cbFormulaFundamentalRMS");
			cbFormulaFundamentalRMS.Name = "cbFormulaFundamentalRMS";
			resources.ApplyResources(cbFormulaPhiAndCosPhi, "cbFormulaPhiAndCosPhi");
			cbFormulaPhiAndCosPhi.Name = "cbFormulaPhiAndCosPhi";
			resources.ApplyResources(cbFormulaPhasors, "cbFormulaPhasors");
			cbFormulaPhasors.Name = "cbFormulaPhasors";
			resources.ApplyResources(cbFormulaSpaceVectors, "cbFormulaSpaceVectors");
			cbFormulaSpaceVectors.Name = "cbFormulaSpaceVectors";
			resources.ApplyResources(pbFormulaPhiAndCosPhi, "pbFormulaPhiAndCosPhi");
			pbFormulaPhiAndCosPhi.Name = "pbFormulaPhiAndCosPhi";
			pbFormulaPhiAndCosPhi.TabStop = false;
			resources.ApplyResources(pbFormulaFundamentalRMS, "pbFormulaFundamentalRMS");
			pbFormulaFundamentalRMS.Name = "pbFormulaFundamentalRMS";
			pbFormulaFundamentalRMS.TabStop = false;
			resources.ApplyResources(cbFormulaHarmonicAnalysis, "cbFormulaHarmonicAnalysis");
			cbFormulaHarmonicAnalysis.Name = "cbFormulaHarmonicAnalysis";
			resources.ApplyResources(tllFormulas, "tllFormulas");
			tllFormulas.Name = "tllFormulas";
			resources.ApplyResources(cbFormulaTorqueRipple, "cbFormulaTorqueRipple");
			cbFormulaTorqueRipple.Name = "cbFormulaTorqueRipple";
			resources.ApplyResources(cbFormulaHarmonicPowerAndRMS, "cbFormulaHarmonicPowerAndRMS");
			cbFormulaHarmonicPowerAndRMS.Name = "cbFormulaHarmonicPowerAndRMS";
			resources.ApplyResources(cbFormulaMeasurementUncertainty, "cbFormulaMeasurementUncertainty");
			cbFormulaMeasurementUncertainty.Name = "cbFormulaMeasurementUncertainty";
			resources.ApplyResources(cbFormulaDQ0, "cbFormulaDQ0");
			cbFormulaDQ0.Name = "cbFormulaDQ0";
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(cbFormulaDQ0);
			Controls.Add(cbFormulaHarmonicPowerAndRMS);
			Controls.Add(cbFormulaMeasurementUncertainty);
			Controls.Add(cbFormulaTorqueRipple);
			Controls.Add(cbFormulaHarmonicAnalysis);
			Controls.Add(pbFormulaFundamentalRMS);
			Controls.Add(cbFormulaSpaceVectors);
			Controls.Add(cbFormulaPhasors);
			Controls.Add(cbFormulaPhiAndCosPhi);
			Controls.Add(cbFormulaFundamentalRMS);
			Controls.Add(tllFormulas);
			Controls.Add(pbFormulaPhiAndCosPhi);
			Name = "OptionalAnalysisPreferencesSettings";
			((ISupportInitialize)pbFormulaPhiAndCosPhi).EndInit();
			((ISupportInitialize)pbFormulaFundamentalRMS).EndInit();
			ResumeLayout(false);
		}
	}
}
