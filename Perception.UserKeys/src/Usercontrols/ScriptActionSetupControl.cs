/*
 * Lets the user compose the ordered statement list of one script in an ActionListComposer. The
 * control also serves as the composer's info provider: it searches the available actions, creates
 * new ones from a chosen result, and names and describes listed actions. Edits made in the
 * composer are written back through Script.ActionListChanged and rolled back when that reports
 * failure. Selection and configure requests are re-raised with the selected action as sender.
 * SetScriptSetupContext decides which actions are offered.
 */
using System;
using Perception.Common;
using Perception.Interfaces;
using System.Collections.Generic;
using Perception.UserKeys.Properties;
using Perception.Controls;
using Perception.Controls.Search;
using System.Collections.ObjectModel;
using Perception.UserKeys.Scripts;
using Perception.Win32;

namespace Perception.UserKeys.Usercontrols
{
    internal partial class ScriptActionSetupControl : System.Windows.Forms.UserControl, ActionListComposerInfoProvider
    {
        public event EventHandler ScriptActionsChanged;
        public event EventHandler<int> SelectedScriptActionChanged;
        public event System.ComponentModel.CancelEventHandler ConfigureScriptActionRequested;

        private bool m_bDisposed;

        private IScript m_Script;
        private IScriptAction m_SelectedScriptAction;
        /// <summary>
        /// -1 means no index has been pushed to the composer yet.
        /// </summary>
        private int m_SelectedActionIndex = -1;
        /// <summary>
        /// When null, the available actions come from the global UserKeyManager script manager.
        /// </summary>
        private ScriptSetupContext m_ScriptSetupContext;

        public ScriptActionSetupControl()
        {
            InitializeComponent();
            // Registered here so the composer can call back into GetObjects, CreateAction and the
            // naming methods.
            alcActions.ActionListComposerInfoProvider = this;
        }

        private void alcActions_ActionListChanged(object sender, System.EventArgs e)
        {
            IScript script = GetScript();
            List<IScriptAction> list = null;
            if(script != null)
            {
                List<object> objects = alcActions.CurrentActionList;
                list = ConvertObjectsToScriptActions(objects);
                // The stored script must be a Script instance, since this cast has no fallback.
                bool success = ((Script)script).ActionListChanged(list);
                // On failure the list is rebuilt from the script's statements, returning the
                // composer to what the script still holds, and ScriptActionsChanged is not raised.
                if(!success)
                {
                    // stop the click raising the event when changes fail, reset to previous state
                    alcActions.CurrentActionList = ConvertScriptActionsToObjects(script);
                    return;
                }
                else
                {
                    alcActions.Refresh();
                }
            }

            // Also raised when no script is set, as no validation takes place then.
            if(ScriptActionsChanged != null)
                this.ScriptActionsChanged(this, System.EventArgs.Empty);
        }

        private void alcActions_SelectedActionChanged(object sender, int rowIndex)
        {
            // The sender is the composer's selected action, not this control.
            if(SelectedScriptActionChanged != null)
                this.SelectedScriptActionChanged(alcActions.SelectedAction, rowIndex);
        }

        private void alcActions_ConfigureActionRequested(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Sender is again the selected action, and the same CancelEventArgs object is passed
            // on, so a Cancel set by a listener is seen by the composer's args.
            if(ConfigureScriptActionRequested != null)
                this.ConfigureScriptActionRequested(this.alcActions.SelectedAction, e);
        }

        internal IScript GetScript()
        {
            return m_Script;
        }

        /// <summary>
        /// Each part is pushed to the composer only when it differs from what was stored. Example:
        /// repeating a call with the same script, the same action and index -1 changes nothing,
        /// while a new script replaces the whole list. An index of -1 keeps the index pushed
        /// earlier.
        /// </summary>
        internal void SetScript(IScript script, IScriptAction selectedScriptAction, int selectedActionIndex = -1)
        {
            if(m_Script != script)
            {
                UnhookScript(m_Script);
                m_Script = script;
                HookScript(m_Script);

                alcActions.CurrentActionList = ConvertScriptActionsToObjects(script);
            }

            if(m_SelectedScriptAction != selectedScriptAction)
            {
                m_SelectedScriptAction = selectedScriptAction;
                alcActions.SelectedAction = m_SelectedScriptAction;
            }

            if(selectedActionIndex != -1 && m_SelectedActionIndex != selectedActionIndex)
            {
                m_SelectedActionIndex = selectedActionIndex;
                alcActions.SelectedActionIndex = m_SelectedActionIndex;
            }
        }

        /// <summary>
        /// Reads the composer's current selection, which can differ from the action last passed to
        /// SetScript once the user clicks.
        /// </summary>
        internal IScriptAction GetSelectedScriptAction()
        {
            return alcActions.SelectedAction as IScriptAction;
        }

        private void HookScript(IScript script)
        {
            
        }

        private void UnhookScript(IScript script)
        {
            
        }

        private List<object> ConvertScriptActionsToObjects(IScript script)
        {
            // Null statements are skipped, so the composer list can be shorter than Statements.
            List<object> objects = new List<object>();
            ReadOnlyCollection<IScriptAction> statements = null;
            if(script != null)
                statements = script.Statements;
            
            if(statements != null)
            {
                foreach(IScriptAction action in statements)
                {
                    if(action != null)
                        objects.Add(action);
                }
            }
            return objects;
        }

        /// <summary>
        /// Objects that are not IScriptAction are dropped, so the script only ever receives script
        /// actions.
        /// </summary>
        private List<IScriptAction> ConvertObjectsToScriptActions(List<object> objects)
        {
            List<IScriptAction> scriptActions = new List<IScriptAction>();
            if(objects != null)
            {
                foreach(object obj in objects)
                {
                    IScriptAction action = obj as IScriptAction;
                    if(action != null)
                        scriptActions.Add(action);
                }
            }
            return scriptActions;
        }

        private void CleanUp()
        {
            // Guards against clearing twice; any exception from clearing is swallowed and the flag
            // is still set.
            if(m_bDisposed)
                return;

            try
            {
                SetScript(null, null, -1);
            }
            catch
            { 
            }
            m_bDisposed = true;
        }

        #region ActionListComposerInfoProvider

        /// <summary>
        /// Matching is a case-insensitive substring test on the display name: query "file" finds
        /// "Save File" because both are upper-cased, and an empty query matches every action.
        /// Actions that are neither IScriptActionInfo nor IScript are never returned.
        /// </summary>
        public List<ISearchControlResultObject> GetObjects(string query)
        {
            List<ScriptActionSearchObject> objects = new List<ScriptActionSearchObject>();

            ReadOnlyCollection<IScriptAction> actions = GetAvailableActions();
            foreach(IScriptAction action in actions)
            {
                IScriptActionInfo info = action as IScriptActionInfo;
                if(info != null)
                {
                    if(info.Text.ToUpper().Contains(query.ToUpper()))
                    {
                        objects.Add(new ScriptActionSearchObject(action));
                    }
                }
                else
                {
                    // for the Run Existing Script
                    IScript script = action as IScript;
                    if(script != null)
                    {
                        if(script.Name.ToUpper().Contains(query.ToUpper()))
                            objects.Add(new ScriptActionSearchObject(action));
                    }
                }
            }
            objects.Sort();
            // The sorted list is copied into a new list typed to the interface.
            return new List<ISearchControlResultObject>(objects);

        }

        private ReadOnlyCollection<IScriptAction> GetAvailableActions()
        {
            if(m_ScriptSetupContext == null)
                return UserKeyManager.Instance.ScriptManager.AvailableActions;

            return m_ScriptSetupContext.GetAvailableActions();
        }

        public object CreateAction(ISearchControlResultObject action)
        {
            ScriptActionSearchObject sAction = action as ScriptActionSearchObject;
            if(sAction == null)
                return null;

            // The wrapped action is passed to the script manager, and its return value is what the
            // composer gets.
            return UserKeyManager.Instance.ScriptManager.CreateAction(sAction.ScriptAction);
        }

        public bool IsMovableAction(object action)
        {
            // Every action may be moved within the list.
            return true;
        }

        /// <summary>
        /// Follows the same order as ScriptActionSearchObject.ToString, but returns an empty string
        /// for objects that are not script actions.
        /// </summary>
        public string GetActionName(object action)
        {
            IScriptActionInfo scriptActionInfo = action as IScriptActionInfo;
            if(scriptActionInfo != null)
                return scriptActionInfo.Text;

            // for the Run Existing Script object
            IScript script = action as IScript;
            if(script != null)
                return script.Name;

            //note 'ToString' needs to be implemented for each IScriptAction.  
            IScriptAction scriptAction = action as IScriptAction;
            if(scriptAction != null)
                return scriptAction.ToString();
            return string.Empty;
        }

        public string GetActionDescription(object action)
        {
            IScriptActionInfo scriptActionInfo = action as IScriptActionInfo;
            // Only actions with IScriptActionInfo have help text; all others get an empty
            // description.
            if(scriptActionInfo != null)
                return scriptActionInfo.HelpText;
            
            return string.Empty;
        }

        #endregion ActionListComposerInfoProvider

        #region ScriptSetup

        /// <summary>
        /// Affects what later searches offer; the list already shown is not rebuilt.
        /// </summary>
        internal void SetScriptSetupContext(ScriptSetupContext scriptSetupContext)
        {
            m_ScriptSetupContext = scriptSetupContext;
            this.alcActions.ConfigurableContext = scriptSetupContext;
        }

        #endregion ScriptSetup

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // CleanUp runs before the designer components are disposed, so the composer's list
                // is cleared while it still exists.
                CleanUp();
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
