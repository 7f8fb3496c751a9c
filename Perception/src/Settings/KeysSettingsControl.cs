/*
 * Stages a key configuration string, saves it on Apply and then loads it into the live user key
 * group behind the Perception Keys dock panel. The settings user control is built with this
 * instance, so it can reach the internal newConfiguration field. Default only fills that field
 * from resources; nothing changes until Apply runs. Apply saves the string, finds the open keys
 * control through the workbench docking panes to block its events, and replaces every key in the
 * named group with the parsed ones.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Perception.DXperience;
using Perception.DXperience.UserControls;
using Perception.Interfaces;
using Perception.Properties;
using Perception.Settings.Controls;
using Perception.UserKeys;

namespace Perception.Settings
{
    class KeysSettingsControl : ISettingsControl
    {
        PerceptionKeysSettingUserControl _control;
        /// <summary>
        /// Empty means nothing is staged, and Apply then leaves both the settings and the live keys
        /// untouched.
        /// </summary>
        internal string newConfiguration = string.Empty;

        bool ISettingsControl.Apply()
        {
            if (!string.IsNullOrEmpty(newConfiguration))
            {
                Perception.Properties.Settings.Default.PreferencePerceptionKeys = newConfiguration;
                Perception.Properties.Settings.Default.Save();

                // This is null when no workbench has a Perception Keys pane, and the event
                // blocking is then skipped.
                PerceptionKeysControl control = GetPerceptionKeysControl();
                if(control != null)
                    control.BlockEvents = true;

                // The finally block turns the pane's events back on even if parsing or replacing
                // keys throws.
                try
                {
                    IUserKeyGroup uKG = Helper.GetUserKeyGroupByName(Resources.IDS_DOCK_PERCEPTIONKEYS);

                    if (uKG != null)
                    {
                        IUserKeyGroup perceptionKeyGroup;
                        string groupName;
                        // If the string does not parse into a group, the existing keys are kept as
                        // they are.
                        perceptionKeyGroup = Helper.ReadUserKeyGroupFromString(this.newConfiguration, out groupName);

                        // if the string was successfully parsed into a group then ...
                        if (perceptionKeyGroup != null)
                        {
                            // remove all the existing keys ...
                            for (int i = uKG.UserKeys.Count - 1; i > -1; i--)
                            {
                                // Walking from the last index down keeps the remaining indices
                                // valid while keys are removed; three keys are removed at index 2,
                                // then 1, then 0.
                                uKG.RemoveUserKey(uKG.UserKeys[i]);
                            }

                            // ... and add the new ones.
                            for (int i = 0; i < perceptionKeyGroup.UserKeys.Count; i++)
                            {
                                uKG.AddUserKey(perceptionKeyGroup.UserKeys[i]);
                            }
                        }
                    }
                }
                finally
                {
                    if (control != null)
                    {
                        control.BlockEvents = false;
                    }
                }
            }
            return true;
        }

        private PerceptionKeysControl GetPerceptionKeysControl()
        {
            DockPanelPlus panelPlus = this.GetPerceptionKeysDockPanel();
            var control = panelPlus != null ? panelPlus.Control : null;
            // The pane's control is returned only when it is a PerceptionKeysControl, and any
            // other control type yields null.
            if(control is PerceptionKeysControl)
            {
                return control as PerceptionKeysControl;
            }
            return null; // Unable to find the perception keys control.
        }

        private DockPanelPlus GetPerceptionKeysDockPanel()
        {
            // Workbenches are searched in order, and the first panel of the first workbench that
            // has a Perception Keys pane is returned.
            foreach(var workbench in GlobalManager.Instance.InternalWorkbench)
            {
                List<DockPanelPlus> panels;
                if(workbench.DXperience.DockingPanes.FindPanelsByType(Perception.Interfaces.PaneType.PerceptionKeys, out panels) && panels.Count > 0)
                {
                    return panels[0];
                }
            }
            return null; // Could not find the Perception Keys dock panel.
        }

        System.Windows.Forms.UserControl ISettingsControl.CreateUserControl()
        {
            if (_control == null || _control.IsDisposed)
            {
                _control = new PerceptionKeysSettingUserControl(this);
            }
            return _control;
        }

        void ISettingsControl.Default()
        {
            newConfiguration = Resources.DefaultPerceptionKeys;
        }
    }
}
