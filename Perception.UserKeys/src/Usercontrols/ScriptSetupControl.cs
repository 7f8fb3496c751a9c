/*
 * Edits one script's name and shows which items use it, while the embedded
 * ScriptActionSetupControl edits its actions. The name text box and the script's Name are kept in
 * step both ways: the script's PropertyChanged updates the box, and validating the box writes the
 * name back. SetScript forwards the script and selection to the inner control only when something
 * changed. The inner control's action, selection and configure events are relayed outward. The
 * used-by list is read from the setup context's script manager when a context is set, otherwise
 * from the global one.
 */
using System;
using Perception.Interfaces;
using Perception.Common;
using System.Collections.Generic;
using Perception.Win32;

namespace Perception.UserKeys.Usercontrols
{
    internal partial class ScriptSetupControl : System.Windows.Forms.UserControl
    {
        public event EventHandler ScriptActionsChanged;
        public event EventHandler ScriptNameChanged;
        public event EventHandler<int> SelectedActionChanged;
        public event System.ComponentModel.CancelEventHandler ConfigureActionRequested;

        private bool m_bDisposed;

        private IScript m_Script;
        /// <summary>
        /// Last action passed to SetScript; the inner control's live selection is read through
        /// GetSelectedScriptAction.
        /// </summary>
        private IScriptAction m_ActiveScriptAction;
        private int m_SelectedActionIndex = -1;
        private ScriptSetupContext m_ScriptSetupContext;

        public ScriptSetupControl()
        {
            InitializeComponent();
        }

        #region Script events

        private void script_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Name changes are handled; other property changes are ignored.
            if(string.Compare(e.PropertyName, "Name") != 0)
                return;

            IScript script = sender as IScript;
            if(script != null)
                this.script_NameChanged(script.Name);
        }

        private void script_NameChanged(string name)
        {
            string scriptName = this.tbScriptName.Text;
            // When the change came from this control's own text box, the texts already match, so
            // nothing is updated or raised a second time.
            if(string.Compare(name, scriptName) == 0)
                return;

            this.tbScriptName.Text = name;
            UpdateUsedBy(GetScript());

            if(ScriptNameChanged != null)
                this.ScriptNameChanged(this, System.EventArgs.Empty);
        }

        private void tbScriptName_Validated(object sender, EventArgs e)
        {
            IScript script = GetScript();
            if(script == null)
                return;

            // Leaving the box with an unchanged name does nothing.
            if(string.Compare(script.Name, this.tbScriptName.Text) == 0)
                return;

            script.Name = this.tbScriptName.Text;
            UpdateUsedBy(script);

            // Modified is reset when Text is set from code, so only user typing raises
            // ScriptNameChanged; the script's name has still been updated above.
            if(this.tbScriptName.Modified == false)
                return;

            if(ScriptNameChanged != null)
                this.ScriptNameChanged(this, EventArgs.Empty);
        }

        private void scriptActionSetupControl_ScriptActionsChanged(object sender, EventArgs e)
        {
            // Usage is recomputed before forwarding, and the inner control is passed on as sender.
            UpdateUsedBy(GetScript());

            if(ScriptActionsChanged != null)
                this.ScriptActionsChanged(sender, EventArgs.Empty);
        }

        private void scriptActionSetupControl_SelectedScriptActionChanged(object sender, int index)
        {
            // The sender here is the selected action as supplied by the inner control.
            if(SelectedActionChanged != null)
                SelectedActionChanged(sender, index);
        }

        private void scriptActionSetupControl_ConfigureScriptActionRequested(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(ConfigureActionRequested != null)
                this.ConfigureActionRequested(sender, e);
        }

        #endregion Script events

        internal IScript GetScript()
        {
            return m_Script;
        }

        /// <summary>
        /// Example: with index 1 stored, passing the same script and action with index 3 refreshes
        /// the child with index 3. A new script alone also refreshes it and resets the name box,
        /// while identical arguments with index -1 do nothing. When only the action changes, the
        /// stored index becomes the passed index even if that is -1.
        /// </summary>
        internal void SetScript(IScript script, IScriptAction selectedScriptAction, int selectedIndex = -1)
        {
            bool bNeedRefresh = false;
            if(m_Script != script)
            {
                UnhookScript(m_Script);
                m_Script = script;
                HookScript(m_Script);

                // A null script clears the name box.
                this.tbScriptName.Text = m_Script != null ? m_Script.Name : string.Empty;
                UpdateUsedBy(GetScript());
                bNeedRefresh = true;
            }

            if(m_ActiveScriptAction != selectedScriptAction || 
               (selectedIndex != -1 && selectedIndex != m_SelectedActionIndex))
            {
                m_ActiveScriptAction = selectedScriptAction;
                m_SelectedActionIndex = selectedIndex;
                bNeedRefresh = true;
            }

            if(bNeedRefresh)
            {
                // The original selectedIndex is forwarded; the inner control ignores -1 and keeps
                // its previous index.
                this.scriptActionSetupControl.SetScript(m_Script, m_ActiveScriptAction, selectedIndex);
            }
        }

        internal IScriptAction GetSelectedScriptAction()
        {
            return scriptActionSetupControl.GetSelectedScriptAction();
        }

        private void HookScript(IScript script)
        {
            if(script == null)
                return;
            // Subscribed so that renames made elsewhere reach the name box.
            script.PropertyChanged += script_PropertyChanged;
        }

        private void UnhookScript(IScript script)
        {
            if(script == null)
                return;
            script.PropertyChanged -= script_PropertyChanged;
        }

        private void UpdateUsedBy(IScript script)
        {
            // Any failure while computing usage is swallowed, leaving the previous text in the
            // box.
            try
            {
                string usedBy = GetUsedBy(script);
                this.tbUsedBy.Text = usedBy;
            }
            catch { }
        }

        private string GetUsedBy(IScript script)
        {
            string usedBy;
            if(script == null)
                usedBy = string.Empty;
            else
            {
                List<IScriptUserName> lstUsers = null;
                IScriptManager scriptManager = null;

                // The context's cloned manager is preferred, then its original; the global manager
                // is used only when there is no context.
                if(m_ScriptSetupContext != null)
                {
                    scriptManager = m_ScriptSetupContext.ScriptManagerCloned;
                    if(scriptManager == null)
                        scriptManager = m_ScriptSetupContext.ScriptManagerOriginal;
                }
                else
                    scriptManager = UserKeyManager.Instance.ScriptManager;

                if(scriptManager != null)
                    scriptManager.ScriptInUse(script, out lstUsers);

                // No manager or no users gives an empty text.
                if(lstUsers == null || lstUsers.Count == 0)
                    usedBy = string.Empty;
                else
                {
                    usedBy = string.Empty;
                    // Example: users (A, X), (A, X), (B, Y) become (A, X), (B, Y) and the text "X,
                    // Y"; only ItemName is shown, so (A, X) and (B, X) give "X, X".
                    lstUsers = RemoveDuplicated(lstUsers);
                    foreach(IScriptUserName user in lstUsers)
                    {
                        if(!string.IsNullOrEmpty(usedBy))
                            usedBy += ", ";

                        usedBy += user.ItemName;
                    }
                }
            }
            return usedBy;
        }

        //removed duplicated scripts - a script can be used more than once by an EventLink so we have to prevent duplicates.
        private List<IScriptUserName> RemoveDuplicated(List<IScriptUserName> users)
        {
            // Keeps the first occurrence of each pair in the original order; the cost grows with
            // the square of the list length.
            List<IScriptUserName> scriptUserNames = new List<IScriptUserName>();
            foreach(IScriptUserName scriptUserName in users)
            {
                if(Present(scriptUserName, scriptUserNames) == false)
                {
                    scriptUserNames.Add(scriptUserName);
                }
            }
            return scriptUserNames;
        }

        private bool Present(IScriptUserName scriptUserName, List<IScriptUserName> scriptUserNames)
        {
            foreach(IScriptUserName user in scriptUserNames)
            {
                // Users match only when both ComponentName and ItemName are equal, compared
                // ordinally.
                if(string.Equals(user.ComponentName, scriptUserName.ComponentName))
                {
                    if(string.Equals(user.ItemName, scriptUserName.ItemName))
                        return true;
                }
            }
            return false;
        }

        private void CleanUp()
        {
            if(m_bDisposed)
                return;

            try
            {
                // Clearing through SetScript unsubscribes from the script's PropertyChanged,
                // empties the name box and clears the inner control.
                SetScript(null, null, -1);
            }
            catch
            { }
            m_bDisposed = true;
        }

        internal void SetScriptSetupContext(ScriptSetupContext scriptSetupContext)
        {
            m_ScriptSetupContext = scriptSetupContext;
            // Passed down so the inner control offers actions from the same context.
            this.scriptActionSetupControl.SetScriptSetupContext(m_ScriptSetupContext);
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Runs before components are disposed, so the text boxes and the inner control
                // still exist when they are cleared.
                CleanUp();

                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose
    }
}
