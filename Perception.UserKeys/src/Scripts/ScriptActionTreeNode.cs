/*
 * Wraps one script action as a tree node and picks its label from the action.
 */
using System.Windows.Forms;

namespace Perception.UserKeys.Scripts
{
  internal class ScriptActionTreeNode : TreeNode
  {
    public ScriptActionTreeNode(Interfaces.IScriptAction scriptAction)
    {
      this.ScriptAction = scriptAction;

      // Info actions supply their own text, and scripts use the run-macro format with their name;
      // other actions keep an empty label.
      if (this.ScriptAction is Interfaces.IScriptActionInfo)
      {
        Text = ((Interfaces.IScriptActionInfo)this.ScriptAction).Text;
      }
      else if (this.ScriptAction is Interfaces.IScript)
      {
        Text = string.Format(Properties.Resources.IDS_RUN_MACRO_FORMAT,
          ((Interfaces.IScript)this.ScriptAction).Name);
      }
    }

    public Interfaces.IScriptAction ScriptAction { get; private set; }
  }
}
