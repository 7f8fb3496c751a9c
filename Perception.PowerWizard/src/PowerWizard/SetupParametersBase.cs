/*
 * Abstract settings panel that mirrors nine abstract properties, supplied by a subclass, onto
 * check boxes, three drop-down lists and a numeric box. The constructor builds the controls, fills
 * the lists and tooltips, copies the property values into the controls with SetupUI, and only then
 * attaches the control event handlers. After that, user edits flow from the control handlers into
 * the properties. A subclass reports outside property changes through PreferencesPropertyChanged,
 * which updates just the control that shows that property. The handlers are removed when the
 * control is disposed.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls.Generic.Help;
using Perception.Core.ExtensionMethods;
using Color = System.Drawing.Color;
using Environment = System.Environment;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

#endregion

namespace Perception.PowerWizard;

#region SetupParametersBase

public abstract partial class SetupParametersBase : UserControl
{
    #region CONSTANTS

    /// <summary>
    /// Selectable instantaneous time constants in seconds, added to the list in ascending order;
    /// the selection search in SetSelectedTimeConstantComboUI depends on that order.
    /// </summary>
    private const double TIME_CONSTANT_1MS = 0.001;
    private const double TIME_CONSTANT_2MS = 0.002;
    private const double TIME_CONSTANT_5MS = 0.005;
    private const double TIME_CONSTANT_10MS = 0.010;
    private const double TIME_CONSTANT_20MS = 0.020;
    private const double TIME_CONSTANT_50MS = 0.050;
    private const double TIME_CONSTANT_100MS = 0.100;
    private const double TIME_CONSTANT_200MS = 0.200;
    private const double TIME_CONSTANT_500MS = 0.500;

    #endregion CONSTANTS

    #region PROTECTED PROPERTIES

    /// <summary>
    /// Within this class each abstract property is read and written only through the controls and
    /// PreferencesPropertyChanged; the subclass decides where the values are stored.
    /// </summary>
    protected abstract bool UseSpecialCharacters { get; set; }

    protected abstract bool UseVoltageTransducers { get; set; }

    protected abstract bool UseUniqueTransducers { get; set; }

    protected abstract bool UseIndependentFilters { get; set; }

    protected abstract bool ShowReferencePulseAndPosition { get; set; }

    protected abstract bool ShowMotorProperties { get; set; }

    protected abstract bool UseSetScalarFromFieldbus { get; set; }

    protected abstract int StartIndexSetScalarFromFieldbus { get; set; }

    /// <summary>
    /// Time constant in seconds, matched against the list entries from 0.001 to 0.5.
    /// </summary>
    protected abstract double InstantaneousTimeConstant { get; set; }

    #endregion PROTECTED PROPERTIES

    #region CONSTRUCTOR

    /// <summary>
    /// Order matters: the lists must be filled before SetupUI selects items, and handlers are
    /// attached last so that setting Checked and Value here does not call the setters. SetupUI is
    /// virtual and the property getters are overrides, and both run from this base constructor. So
    /// subclass code executes before the subclass constructor body has run.
    /// </summary>
    public SetupParametersBase()
    {
        InitializeComponent();

        InitUI();

        SetupUI();

        HookUIControls();

        // Unhook all events when this control is disposed
        Disposed += OnDisposed;
    }

    #endregion CONSTRUCTOR

    #region PRIVATE EVENT HANDLERS

    private void OnDisposed(object sender, EventArgs e)
    {
        UnhookUIControls();
    }

    #endregion PRIVATE EVENT HANDLERS

    #region EVENT HANDLERS

    /// <summary>
    /// Copies the parent's ARGB back colour into a WPF brush so the hosted help button sits on the
    /// same colour. This requires Parent to be set when the control loads.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        Color color = Parent.BackColor;
        elementHost1.HostContainer.Background = new SolidColorBrush(
            System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
    }

    #endregion EVENT HANDLERS

    #region PRIVATE HELPER METHODS - UI

    /// <summary>
    /// Items in the transducer and filter lists carry a boolean: false for basic or single
    /// selection, true for advanced or independent. Each tooltip text is a resource format that
    /// takes a line break as its first argument; the transducer and filter tips also take the two
    /// option captions.
    /// </summary>
    private void InitUI()
    {
        this.InvokeOnUI(() =>
        {
            cmbTransducersSelection.Items.Add(new ComboBoxBooleanFormatter(false, Properties.Resources.IDS_TRANSDUCER_BASIC));
            cmbTransducersSelection.Items.Add(new ComboBoxBooleanFormatter(true, Properties.Resources.IDS_TRANSDUCER_ADVANCED));

            cmbFilterSelection.Items.Add(new ComboBoxBooleanFormatter(false, Properties.Resources.IDS_FILTER_SINGLE_SELECTION));
            cmbFilterSelection.Items.Add(new ComboBoxBooleanFormatter(true, Properties.Resources.IDS_FILTER_INDEPENDENT));

            FillTimeConstantComboBox();

            string toolTipSb = string.Format(Properties.Resources.IDS_TOOLTIP_USE_GREEK_CHARACTERS, Environment.NewLine);
            toolTip.SetToolTip(cbUseSpecialChars, toolTipSb);

            toolTipSb = string.Format(Properties.Resources.IDS_TOOLTIP_USE_VOLTAGE_TRANSDUCERS, Environment.NewLine);
            toolTip.SetToolTip(cbUseVoltageTransducers, toolTipSb);

            toolTipSb = string.Format(Properties.Resources.IDS_TOOLTIP_SHOW_REFERENCE_PULSE_AND_POSITION, Environment.NewLine);
            toolTip.SetToolTip(cbShowReferencePulse, toolTipSb);

            toolTipSb = string.Format( Properties.Resources.IDS_TOOLTIP_USE_SETSCALARFROMFIELDBUS, Environment.NewLine);
            toolTip.SetToolTip(cbUseSetScalarFromFieldbus, toolTipSb);
            toolTip.SetToolTip(lblStartIndexSetScalarFromFieldbus, toolTipSb);
            toolTip.SetToolTip(nudStartIndexSetScalarFromFieldbus, toolTipSb);

            toolTipSb = string.Format(Properties.Resources.IDS_TOOLTIP_SHOW_MACHINE_PROPERTIES, Environment.NewLine);
            toolTip.SetToolTip(cbShowMotorProperties, toolTipSb);

            pbTransducersSelection.BackgroundImage =
                ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);

            toolTipSb = string.Format( Properties.Resources.IDS_TOOLTIP_TRANSDUCER_SCALING, Environment.NewLine, Properties.Resources.IDS_TRANSDUCER_BASIC, Properties.Resources.IDS_TRANSDUCER_ADVANCED);

            toolTip.SetToolTip(lblTransducersSelection, toolTipSb);
            toolTip.SetToolTip(cmbTransducersSelection, toolTipSb);
            toolTip.SetToolTip(pbTransducersSelection, toolTipSb);

            toolTipSb = string.Format( Properties.Resources.IDS_TOOLTIP_FILTER_MODE, Environment.NewLine, Properties.Resources.IDS_FILTER_SINGLE_SELECTION, Properties.Resources.IDS_FILTER_INDEPENDENT);

            toolTip.SetToolTip(lblFilterSelection, toolTipSb);
            toolTip.SetToolTip(cmbFilterSelection, toolTipSb);

            toolTipSb = string.Format( Properties.Resources.IDS_TOOLTIP_UPDATE_RATE, Environment.NewLine);
            toolTip.SetToolTip(cmbTimeConstant, toolTipSb);
            toolTip.SetToolTip(lblTimeConstant, toolTipSb);

            // The cast relies on the designer having set elementHost1.Child to the help button;
            // with any other child, help would be null.
            HelpButtonWPF help = elementHost1.Child as HelpButtonWPF;
            help.HelpTopicType = Perception.Interfaces.Help.ContextHelpTopicType.PowerWizard;
        });
    }

    /// <summary>
    /// Pushes every property value into its control. It is called from the constructor before
    /// handlers are hooked and can be overridden to refresh further controls.
    /// </summary>
    protected virtual void SetupUI()
    {
        // Set use special characters
        cbUseSpecialChars.Checked = UseSpecialCharacters;

        // Set use voltage transducers
        cbUseVoltageTransducers.Checked = UseVoltageTransducers;

        // Set show Reference Pulse and Position
        cbShowReferencePulse.Checked = ShowReferencePulseAndPosition;

        // Set use setScalarFromFieldbus
        cbUseSetScalarFromFieldbus.Checked = UseSetScalarFromFieldbus;
        // NumericUpDown throws ArgumentOutOfRangeException for values outside its range, which the
        // designer leaves at the default minimum 0 with a maximum of 10000.
        nudStartIndexSetScalarFromFieldbus.Value = StartIndexSetScalarFromFieldbus;

        // Set show Machine properties
        cbShowMotorProperties.Checked = ShowMotorProperties;

        // Set transducers selection
        SetSelectedTransducersModeUI(cmbTransducersSelection, UseUniqueTransducers);

        // Set filter mode
        SetSelectedFilterModeUI(cmbFilterSelection, UseIndependentFilters);

        // Set time constant
        UpdateTimeConstantUI();

        // The numeric box is enabled only while the fieldbus check box is ticked.
        UpdateStartIndexSetScalarFromFieldbusUI();
    }

    /// <summary>
    /// Each entry shows its value with the unit s. The list is then synced to the current time
    /// constant, which SetupUI repeats later.
    /// </summary>
    private void FillTimeConstantComboBox()
    {
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_1MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_2MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_5MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_10MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_20MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_50MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_100MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_200MS, "s"));
        cmbTimeConstant.Items.Add(new ComboBoxFormatter(TIME_CONSTANT_500MS, "s"));

        // Update UI after the cbbox has been filled
        UpdateTimeConstantUI();
    }

    private void UpdateStartIndexSetScalarFromFieldbusUI()
    {
        this.InvokeOnUI(() =>
        {
            nudStartIndexSetScalarFromFieldbus.Enabled = cbUseSetScalarFromFieldbus.Checked;
        });
    }

    private void UpdateTimeConstantUI()
    {
        // Set selected TimeConstant
        SetSelectedTimeConstantComboUI(InstantaneousTimeConstant);
    }

    /// <summary>
    /// Walks the ascending list, selects the first entry for which HelperMethods.Compare(entry
    /// value, wanted value) returns zero or more, and stops there. Items that are not
    /// ComboBoxFormatter are skipped. If no entry qualifies, the selection is cleared and the list
    /// shows nothing.
    /// </summary>
    private void SetSelectedTimeConstantComboUI(double dTimeConstant)
    {
        this.InvokeOnUI(() =>
        {
            foreach (object item in cmbTimeConstant.Items)
            {
                ComboBoxFormatter formatter = item as ComboBoxFormatter;
                if (formatter != null)
                {
                    // Compare the value in the combo with the desired value
                    if (HelperMethods.Compare(formatter.Value, dTimeConstant) >= 0)
                    {
                        cmbTimeConstant.SelectedItem = item;
                        return;
                    }
                }
            }

            cmbTimeConstant.SelectedItem = null;
        });
    }

    /// <summary>
    /// Selects the item whose boolean equals the wanted mode. The loop does not stop at a match, so
    /// with duplicate values the last match wins; with no match, the previous selection stays.
    /// </summary>
    private void SetSelectedTransducersModeUI(ComboBox comboTransducersMode, bool unique)
    {
        foreach (object item in comboTransducersMode.Items)
        {
            ComboBoxBooleanFormatter formatter = item as ComboBoxBooleanFormatter;
            if (formatter != null)
            {
                if (formatter.Value == unique)
                {
                    comboTransducersMode.SelectedItem = item;
                }
            }
        }
    }

    /// <summary>
    /// Same matching as the transducer list, but run through InvokeOnUI.
    /// </summary>
    private void SetSelectedFilterModeUI(ComboBox comboFilterMode, bool independent)
    {
        this.InvokeOnUI(() =>
        {
            foreach (object item in comboFilterMode.Items)
            {
                ComboBoxBooleanFormatter formatter = item as ComboBoxBooleanFormatter;
                if (formatter != null)
                {
                    if (formatter.Value == independent)
                    {
                        comboFilterMode.SelectedItem = item;
                    }
                }
            }
        });
    }

    #endregion PRIVATE HELPER METHODS - UI

    #region PRIVATE HELPER METHODS - UI HOOKS

    /// <summary>
    /// Removing first means a repeated call never attaches a handler twice; removing a handler that
    /// is not attached does nothing.
    /// </summary>
    private void HookUIControls()
    {
        UnhookUIControls();

        cbUseSpecialChars.CheckedChanged += cbUseSpecialChars_CheckedChanged;

        cbUseVoltageTransducers.CheckedChanged += cbUseVoltageTransducers_CheckedChanged;

        cbShowReferencePulse.CheckedChanged += cbShowReferencePulse_CheckedChanged;

        cbUseSetScalarFromFieldbus.CheckedChanged += cbUseSetScalarFromFieldbus_CheckedChanged;
        nudStartIndexSetScalarFromFieldbus.ValueChanged += nudStartIndexSetScalarFromFieldbus_ValueChanged;

        cbShowMotorProperties.CheckedChanged += cbShowMotorProperties_CheckedChanged;

        // SelectionChangeCommitted fires only on a user selection, not when SelectedItem is set in
        // code, so syncing the lists never writes back to the properties. The check boxes and
        // numeric box use CheckedChanged and ValueChanged, which also fire for changes made in
        // code.
        cmbTransducersSelection.SelectionChangeCommitted += cmbTransducersSelection_SelectionChangeCommitted;

        cmbFilterSelection.SelectionChangeCommitted += cmbFilterSelection_SelectionChangeCommitted;

        cmbTimeConstant.SelectionChangeCommitted += cmbTimeConstant_SelectionChangeCommitted;
    }

    private void UnhookUIControls()
    {
        cbUseSpecialChars.CheckedChanged -= cbUseSpecialChars_CheckedChanged;

        cbUseVoltageTransducers.CheckedChanged -= cbUseVoltageTransducers_CheckedChanged;

        cbShowReferencePulse.CheckedChanged -= cbShowReferencePulse_CheckedChanged;

        cbUseSetScalarFromFieldbus.CheckedChanged -= cbUseSetScalarFromFieldbus_CheckedChanged;
        nudStartIndexSetScalarFromFieldbus.ValueChanged -= nudStartIndexSetScalarFromFieldbus_ValueChanged;

        cbShowMotorProperties.CheckedChanged -= cbShowMotorProperties_CheckedChanged;

        cmbTransducersSelection.SelectionChangeCommitted -= cmbTransducersSelection_SelectionChangeCommitted;

        cmbFilterSelection.SelectionChangeCommitted -= cmbFilterSelection_SelectionChangeCommitted;

        cmbTimeConstant.SelectionChangeCommitted -= cmbTimeConstant_SelectionChangeCommitted;
    }

    #endregion PRIVATE HELPER METHODS - UI HOOKS

    #region PROTECTED PROPERTY CHANGED

    /// <summary>
    /// Called with the name of an abstract property whose value changed outside the control; it
    /// refreshes only that property's control and ignores unknown names. While handlers are hooked,
    /// setting Checked or Value here fires the control's change handler, which writes the same
    /// value back into the property.
    /// </summary>
    protected void PreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(UseSpecialCharacters):
                cbUseSpecialChars.Checked = UseSpecialCharacters;
                break;

            case nameof(UseVoltageTransducers):
                cbUseVoltageTransducers.Checked = UseVoltageTransducers;
                break;

            case nameof(UseUniqueTransducers):
                SetSelectedTransducersModeUI(cmbTransducersSelection, UseUniqueTransducers);
                break;

            case nameof(UseIndependentFilters):
                SetSelectedFilterModeUI(cmbFilterSelection, UseIndependentFilters);
                break;

            case nameof(ShowReferencePulseAndPosition):
                cbShowReferencePulse.Checked = ShowReferencePulseAndPosition;
                break;

            case nameof(ShowMotorProperties):
                cbShowMotorProperties.Checked = ShowMotorProperties;
                break;

            case nameof(InstantaneousTimeConstant):
                UpdateTimeConstantUI();
                break;

            // The numeric box's enabled state is refreshed here and in SetupUI; the check box
            // handler itself only sets the property.
            case nameof(UseSetScalarFromFieldbus):
                cbUseSetScalarFromFieldbus.Checked = UseSetScalarFromFieldbus;
                UpdateStartIndexSetScalarFromFieldbusUI();
                break;

            case nameof(StartIndexSetScalarFromFieldbus):
                nudStartIndexSetScalarFromFieldbus.Value = StartIndexSetScalarFromFieldbus;
                break;
        }
    }

    #endregion PROTECTED PROPERTY CHANGED

    #region PRIVATE HELPER METHODS - UI EVENT HANDLERS

    /// <summary>
    /// A null or non-ComboBoxFormatter selection leaves the property unchanged.
    /// </summary>
    private void cmbTimeConstant_SelectionChangeCommitted(object sender, EventArgs e)
    {
        ComboBoxFormatter formatter = cmbTimeConstant.SelectedItem as ComboBoxFormatter;
        if (formatter == null)
        {
            return;
        }

        InstantaneousTimeConstant = formatter.Value;
    }

    private void cbUseSpecialChars_CheckedChanged(object sender, EventArgs e)
    {
        UseSpecialCharacters = cbUseSpecialChars.Checked;
    }

    private void cbUseVoltageTransducers_CheckedChanged(object sender, EventArgs e)
    {
        UseVoltageTransducers = cbUseVoltageTransducers.Checked;
    }

    private void cbShowReferencePulse_CheckedChanged(object sender, EventArgs e)
    {
        ShowReferencePulseAndPosition = cbShowReferencePulse.Checked;
    }

    private void cbShowMotorProperties_CheckedChanged(object sender, EventArgs e)
    {
        ShowMotorProperties = cbShowMotorProperties.Checked;
    }

    private void cbUseSetScalarFromFieldbus_CheckedChanged(object sender, EventArgs e)
    {
        UseSetScalarFromFieldbus = cbUseSetScalarFromFieldbus.Checked;
    }

    /// <summary>
    /// The decimal is truncated to int. With the default zero decimal places the value is already
    /// whole, between 0 and 10000.
    /// </summary>
    private void nudStartIndexSetScalarFromFieldbus_ValueChanged(object sender, EventArgs e)
    {
        StartIndexSetScalarFromFieldbus =  (int)nudStartIndexSetScalarFromFieldbus.Value;
    }

    /// <summary>
    /// Maps the chosen item's boolean to UseUniqueTransducers, true for the advanced entry; a null
    /// selection changes nothing.
    /// </summary>
    private void cmbTransducersSelection_SelectionChangeCommitted(object sender, EventArgs e)
    {
        ComboBoxBooleanFormatter formatter = cmbTransducersSelection.SelectedItem as ComboBoxBooleanFormatter;
        if (formatter == null)
        {
            return;
        }

        UseUniqueTransducers = formatter.Value;
    }

    private void cmbFilterSelection_SelectionChangeCommitted(object sender, EventArgs e)
    {
        ComboBoxBooleanFormatter formatter = cmbFilterSelection.SelectedItem as ComboBoxBooleanFormatter;
        if (formatter == null)
        {
            return;
        }

        UseIndependentFilters = formatter.Value;
    }

    #endregion PRIVATE HELPER METHODS - UI EVENT HANDLERS
}

#endregion SetupParametersBase
