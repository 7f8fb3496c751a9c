/*
 * Shows one script as a tree node labelled with its name, with one child node per statement. The
 * node listens to the script's property-change notifications: a Name change relabels it and a
 * Statements change rebuilds the children. HookScript and UnhookScript attach and detach that
 * listener, so callers can pause rebuilds.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.UserKeys.Scripts
{
  internal class ScriptTreeNode : TreeNode
  {
    public ScriptTreeNode(Interfaces.IScript script)
      : base(script.Name)
    {
      this.Script = script;
      HookScript();

      this.Expand();

      RebuildChildren(this.Script);
    }

    public void HookScript()
    {
      // Script must implement INotifyPropertyChanged, or this cast throws.
      if (this.Script != null)
      {
        ((INotifyPropertyChanged)this.Script).PropertyChanged += new PropertyChangedEventHandler(Script_PropertyChanged);
      }
    }

    public void UnhookScript()
    {
      if (this.Script != null)
      {
        ((INotifyPropertyChanged)this.Script).PropertyChanged -= new PropertyChangedEventHandler(Script_PropertyChanged);
      }
    }

    public Interfaces.IScript Script { get; private set; }

    void Script_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      Interfaces.IScript script = sender as Interfaces.IScript;
      if (script == null)
      {
        return;
      }

      // Other property names are ignored.
      if (e.PropertyName == "Name")
      {
        this.Text = script.Name;
      }
      else if (e.PropertyName == "Statements")
      {
        RebuildChildren(script);
      }
    }

    void RebuildChildren(Interfaces.IScript script)
    {
      // A node with no children counts as expanded, so a new or empty script opens expanded;
      // otherwise the earlier expand state survives the rebuild.
      bool bExpanded = IsExpanded || (Nodes.Count == 0);
      Nodes.Clear();
      BuildChildren(script);
      TreeView?.Refresh();

      if (bExpanded)
      {
        this.Expand();
      }
    }
    void BuildChildren(Interfaces.IScript script)
    {
      System.Collections.ObjectModel.ReadOnlyCollection<Interfaces.IScriptAction> actions = script.Statements;
      foreach (Interfaces.IScriptAction action in actions)
      {
        this.Nodes.Add(new ScriptActionTreeNode(action));
      }
    }
  }
}
