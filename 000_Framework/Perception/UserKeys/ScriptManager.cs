using System.Collections.Generic;
using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.UserKeys
{
    /// <summary>
    /// Keeps the script actions the program offers and runs them. (Interim piece of part 036 for the main program.)
    /// </summary>
    public class ScriptManager
    {
        private readonly List<IScriptAction> _availableActions = new List<IScriptAction>();

        /// <summary>The actions a script may use.</summary>
        public IList<IScriptAction> AvailableActions { get { return _availableActions; } }

        public void RegisterAction(IScriptAction action)
        {
            if (!_availableActions.Contains(action))
                _availableActions.Add(action);
        }

        /// <summary>Shows the available actions; the chosen one runs with the owner as its window.</summary>
        public DialogResult ExecuteDialog(IWin32Window owner)
        {
            using (var form = new Form { Text = "Script manager", Width = 360, Height = 300, StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Dock = DockStyle.Fill };
                foreach (IScriptAction action in _availableActions)
                {
                    var info = action as IScriptActionInfo;
                    list.Items.Add(info != null ? info.Text : action.GetType().Name);
                }
                var run = new Button { Text = "Run", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(list);
                form.Controls.Add(run);
                form.AcceptButton = run;
                DialogResult result = form.ShowDialog(owner);
                if (result == DialogResult.OK && list.SelectedIndex >= 0)
                    Run(_availableActions[list.SelectedIndex], owner);
                return result;
            }
        }

        /// <summary>Runs one action with a context that shows messages on the owner.</summary>
        public ScriptActionResult Run(IScriptAction action, IWin32Window owner)
        {
            return action.RunAction(new ScriptContext(owner));
        }

        private class ScriptContext : IScriptContext
        {
            public ScriptContext(IWin32Window owner)
            {
                OwnerWindow = owner;
            }

            public IWin32Window OwnerWindow { get; private set; }

            public ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
            {
                Common.PerceptionMessageBox.Show(OwnerWindow, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return actionResult;
            }

            public IScriptAction GetClone(IScriptAction action)
            {
                return action;
            }

            public IScriptAction GetOriginal(IScriptAction action)
            {
                return action;
            }
        }
    }
}
