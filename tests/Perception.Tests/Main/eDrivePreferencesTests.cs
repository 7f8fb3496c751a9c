/*
 * Tests the eDrive preference pages through PreferencesDialog. A page is added to a fresh
 * Preferences under its resource name, and the dialog is initialised with it. The page is then
 * shown and its editor control created. Checkbox changes are stored with ApplyAll and read back
 * from the process-wide PowerWizard preferences. Each test saves the preference values it changes
 * and restores them in finally, because those instances outlive the test.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Dialogs;
using Perception.PowerWizard.Interfaces;
using Perception.Settings.eDrive;
using Xunit;

namespace Perception.Tests.Main
{
    using PowerWizardPreferences = Perception.PowerWizard.Data.Preferences;
    using PowerWizardSettings = Perception.PowerWizard.Data.Properties.Settings;

    /// <summary>
    /// The eDrive pages of the preferences. Preferences adds them only under the eDrive licence, which the key stand-in
    /// refuses: the tests begin behind that check, with the page Preferences adds under its name.
    /// </summary>
    public class eDrivePreferencesTests
    {
        /// <summary>
        /// The search includes nested controls. Indexing [0] throws if no control has that name.
        /// </summary>
        private static CheckBox Box(Control editor, string name)
        {
            return (CheckBox)editor.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The false assertion holds only while Preferences has not added the page itself. Add
        /// would throw on a duplicate key.
        /// </summary>
        private static Control Open(PreferencesDialog dialog, string name, ISettingsControl page)
        {
            var preferences = new Preferences();
            Assert.False(preferences.SettingControls.ContainsKey(name));
            preferences.SettingControls.Add(name, page);
            dialog.Init(new ISettings[] { preferences });
            // Searches the pages from the last one backwards until the key matches. If no page
            // matches, the index goes negative and the indexer throws.
            int index = dialog.Pages.Count - 1;
            while (dialog.Pages[index].Key != name)
                index--;
            dialog.ShowPage(index);
            // The created control holds the page's checkboxes, which Box finds by name.
            return dialog.ShownPage.CreateUserControl();
        }

        [Fact]
        public void AnEDrivePageAppliesItsSettingAndTheStoredSettingIsShownAgainAfterReload()
        {
            string name = Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_OPTIONAL_ANALYSIS;
            List<PWOptionalFormulas> previous = PowerWizardPreferences.Instance.OptionalFormulasDefault;
            try
            {
                // Starting from an empty list means the checkbox is unchecked when the page opens.
                // So the later checked state can only come from what was applied.
                PowerWizardPreferences.Instance.OptionalFormulasDefault = new List<PWOptionalFormulas>();
                using (var dialog = new PreferencesDialog())
                {
                    Box(Open(dialog, name, new eDriveOptionalAnalysisSettings()), "cbFormulaSpaceVectors").Checked = true;
                    Assert.True(dialog.ApplyAll());
                }
                // Reloading the stored settings makes the second dialog show what ApplyAll
                // persisted, not only what remained in memory.
                PowerWizardSettings.Default.Reload();

                using (var dialog = new PreferencesDialog())
                    Assert.True(Box(Open(dialog, name, new eDriveOptionalAnalysisSettings()), "cbFormulaSpaceVectors").Checked);
                Assert.Contains(PWOptionalFormulas.SpaceVectors, PowerWizardPreferences.Instance.OptionalFormulasDefault);
            }
            finally
            {
                PowerWizardPreferences.Instance.OptionalFormulasDefault = previous;
            }
        }

        [Fact]
        public void OptionalAnalysisKeepsItsPrerequisitesDefaultShowsTheFactorySetAndDqTransformsSwitchOnTheMotorPages()
        {
            List<PWOptionalFormulas> previous = PowerWizardPreferences.Instance.OptionalFormulasDefault;
            bool motor = PowerWizardPreferences.Instance.ShowMotorPropertiesDefault;
            bool pulse = PowerWizardPreferences.Instance.ShowReferencePulseAndPositionSettingsDefault;
            try
            {
                // The three values start cleared, so switching them on after Apply can only come
                // from the checked DQ0 box.
                PowerWizardPreferences.Instance.OptionalFormulasDefault = new List<PWOptionalFormulas>();
                PowerWizardPreferences.Instance.ShowMotorPropertiesDefault = false;
                PowerWizardPreferences.Instance.ShowReferencePulseAndPositionSettingsDefault = false;
                using (var dialog = new PreferencesDialog())
                {
                    Control editor = Open(dialog, Perception.Properties.Resources.IDS_SETTINGS_EDRIVE_OPTIONAL_ANALYSIS, new eDriveOptionalAnalysisSettings());

                    // A formula that needs the fundamental RMS and phi switches both on; switching one off takes it away.
                    Box(editor, "cbFormulaPhasors").Checked = true;
                    Assert.True(Box(editor, "cbFormulaFundamentalRMS").Checked);
                    Assert.True(Box(editor, "cbFormulaPhiAndCosPhi").Checked);
                    Box(editor, "cbFormulaPhiAndCosPhi").Checked = false;
                    Assert.False(Box(editor, "cbFormulaPhasors").Checked);

                    Box(editor, "cbFormulaDQ0").Checked = true;
                    Assert.True(dialog.ApplyAll());
                    Assert.True(PowerWizardPreferences.Instance.ShowMotorPropertiesDefault);
                    Assert.True(PowerWizardPreferences.Instance.ShowReferencePulseAndPositionSettingsDefault);
                    // Trace: Phasors switched on FundamentalRMS and PhiAndCosPhi, and switching
                    // PhiAndCosPhi off took Phasors with it. That leaves FundamentalRMS, followed
                    // by dqtransforms from DQ0.
                    Assert.Equal(new[] { PWOptionalFormulas.FundamentalRMS, PWOptionalFormulas.dqtransforms }, PowerWizardPreferences.Instance.OptionalFormulasDefault.ToArray());

                    // Default shows the factory set (none) and stores nothing until Apply.
                    dialog.DefaultShown();
                    // The page now shows no formulas, while the stored list below still has
                    // dqtransforms.
                    Assert.False(Box(editor, "cbFormulaDQ0").Checked);
                    Assert.Contains(PWOptionalFormulas.dqtransforms, PowerWizardPreferences.Instance.OptionalFormulasDefault);
                }
            }
            finally
            {
                PowerWizardPreferences.Instance.OptionalFormulasDefault = previous;
                PowerWizardPreferences.Instance.ShowMotorPropertiesDefault = motor;
                PowerWizardPreferences.Instance.ShowReferencePulseAndPositionSettingsDefault = pulse;
            }
        }
    }
}
