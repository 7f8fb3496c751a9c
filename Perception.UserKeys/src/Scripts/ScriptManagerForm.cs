using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Interfaces;
using Perception.Win32;
using Perception.UserKeys.Usercontrols;

namespace Perception.UserKeys.Scripts
{
  internal partial class ScriptManagerForm : Perception.DXperience.PerceptionForm
  {
    #region Ctor

    /// <summary>
    /// The tree is filled from the working copy, so the copy is created before the tree is built.
    /// activeScript may be null, and then the first script is selected.
    /// </summary>
    public ScriptManagerForm(Interfaces.IScript activeScript)
    {
      InitializeComponent();

      this.lblDescription.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
      this.lblDescription.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;

      // Save the currently running script manager configuration
      m_ScriptChanges = new ScriptSetupContext(UserKeyManager.Instance.ScriptManager);

      // Pass the Script Setup Context to the control
      scriptSetupControl.SetScriptSetupContext(m_ScriptChanges);

      // Create a copy of the actual script configuration that we can work with temporarily
      CreateWorkingCopy();

      // Setup UI
      UnhookTreeView();
      // InitAndHookTreeView always attaches the AfterSelect handler, so it is detached first to
      // keep it attached only once.
      InitAndHookTreeView(activeScript);
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Rebuilds the tree from the working copy. Only Script instances among the available actions
    /// become top-level nodes. Selection goes to the supplied script, else the first node, else
    /// nothing.
    /// </summary>
    private void InitAndHookTreeView(Interfaces.IScript activeScript)
    {
      // Populate the macros tree view with any registered scripts
      tvMacros.Nodes.Clear();
      IScriptManager manager = m_ScriptChanges.ScriptManagerCloned;
      ReadOnlyCollection<IScriptAction> registeredActions = manager.AvailableActions;

      TreeNode selectedScriptNode = null;
      foreach (IScriptAction registeredAction in registeredActions)
      {
        if (registeredAction is Script)
        {
          ScriptTreeNode node = new ScriptTreeNode((Script)registeredAction);
          tvMacros.Nodes.Add(node);

          // activeScript may come from an earlier working copy (see btnApply_Click), so scripts
          // are matched with IsSame rather than by reference.
          if (((Script)registeredAction).IsSame(activeScript))
          {
            // Remember which script was supplied to select once the tree is finished loading
            selectedScriptNode = node;
          }
        }
      }

      // The handler is attached only after all nodes exist, so adding nodes does not run
      // SetupByNode for each one.
      HookTreeView();

      // At this point we need to select the active script
      if (selectedScriptNode != null)
      {
        tvMacros.SelectedNode = selectedScriptNode;

        // Well the selected changed event doesn't get raised by default, so we manually
        // need to update for this case. This also fixed the cases below where we get two
        // calls on the AfterSelect event.
        SetupByNode(tvMacros.SelectedNode);
      }
      else
      {
        // First time initialization, begin with the first node.
        if (tvMacros.Nodes.Count > 0)
        {
          tvMacros.SelectedNode = tvMacros.Nodes[0];

          // Well the selected changed event doesn't get raised by default, so we manually
          // need to update for this case. This also fixed the cases below where we get two
          // calls on the AfterSelect event.
          SetupByNode(tvMacros.SelectedNode);
        }
        else
        {
          // We don't have any scripts configured
          SetupScript(null, null);
        }
      }

      User32.SetWindowTheme(tvMacros, "Explorer");
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
      // Apply the changes to the scripts manager
      ApplyWorkingCopy();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      // we need to cancel to make sure the script manager restores objects
      // we care about (specifically interior lights). effectively it will
      // applyworkingcopy a script manager without any unregistered scripts.
      CancelWorkingCopy();
    }

    private void btnApply_Click(object sender, EventArgs e)
    {
      // Apply the changes to the scripts manager, but we also
      // need to start a new working copy once finished.
      ApplyWorkingCopy();
      // A fresh copy resets SettingsChanged, which disables Apply again. The tree is rebuilt from
      // the new copy and reselects the script that was active.
      CreateWorkingCopy();
      UnhookTreeView();
      InitAndHookTreeView(m_ActiveScript);
    }

    private void scriptSetupControl_ScriptActionsChanged(object sender, EventArgs e)
    {
      // Mark that settings have changed
      SettingsChanged = true;
    }

    private void scriptSetupControl_ScriptNameChanged(object sender, EventArgs e)
    {
      // Mark that settings have changed
      SettingsChanged = true;
    }

    /// <summary>
    /// rowIndex picks the right node when the same action object appears more than once in a
    /// script. Only the active script's children are searched. If that script has no node, nothing
    /// is found and the tree is left as is.
    /// </summary>
    private void scriptSetupControl_SelectedActionChanged(object sender, int rowIndex)
    {
      TreeNode node = GetScriptNode(m_ActiveScript, tvMacros.Nodes);
      TreeNode selectedNode = GetScriptActionNode(sender as IScriptAction,
        (node != null) ? node.Nodes : null, rowIndex);

      if (selectedNode == null)
      {
        // Didn't find the action
        return;
      }

      // Reselecting the node that is already selected would rerun the setup for no change.
      if (tvMacros.SelectedNode != selectedNode)
      {
        // Select the node
        tvMacros.SelectedNode = selectedNode;

        // Setup the script
        SetupByNode(tvMacros.SelectedNode);
      }
    }

    /// <summary>
    /// For an action that is itself a script, the tree jumps to that script's own top-level node.
    /// Cancelling the event keeps the control from opening its own configuration. The lookup takes
    /// the first matching action node at any depth and position.
    /// </summary>
    private void scriptSetupControl_ConfigureActionRequested(object sender, System.ComponentModel.CancelEventArgs e)
    {
      ScriptActionTreeNode treeNode = GetScriptActionNode(sender as IScriptAction, tvMacros.Nodes) as ScriptActionTreeNode;
      if (treeNode != null)
      {
        if (treeNode.ScriptAction is IScript)
        {
          // The user wants to change the setup parameters of a script action that is a script
          foreach (TreeNode node in tvMacros.Nodes)
          {
            ScriptTreeNode scriptTreeNode = node as ScriptTreeNode;
            if (scriptTreeNode != null)
            {
              // Compared by reference, because a script-typed action is the same object as the
              // script held by its top-level node.
              if (scriptTreeNode.Script == treeNode.ScriptAction)
              {
                // It's the reference we're looking for, focus the tree view to that script that is the
                // same object as the script-typed script action.
                tvMacros.SelectedNode = node;
                this.SetupByNode(tvMacros.SelectedNode);
                e.Cancel = true;
                return;
              }
            }
          }
        }
      }
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      AddNewScript();

      // Mark that settings have changed
      SettingsChanged = true;
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      DeleteCurrentScript();

      // Mark that settings have changed
      SettingsChanged = true;
    }

    private void btnDuplicate_Click(object sender, EventArgs e)
    {
      DuplicateCurrentScript();

      // Mark that settings have changed
      SettingsChanged = true;
    }

    private void tvMacros_AfterSelect(object sender, TreeViewEventArgs e)
    {
      SetupByNode(e.Node);
    }

    /// <summary>
    /// A script node shows the whole script. An action node shows its parent script with that
    /// action and its position among the siblings. Anything else, including null, clears the view.
    /// </summary>
    private void SetupByNode(TreeNode node)
    {
      if (node is ScriptTreeNode)
      {
        SetupScript(((ScriptTreeNode)node).Script, null);
      }
      else if (node is ScriptActionTreeNode)
      {
        // Make sure we get the right script in case we disconnected earlier
        int nodeIndex = node.Parent.Nodes.IndexOf(node);

        // Temporarily unhook the parent scripts statements changed event
        // because our selected row index is going to cause a rebuild of the
        // statement collection event after this line!
        (node.Parent as ScriptTreeNode)?.UnhookScript();

        // While unhooked, the Statements change raised by the control does not trigger
        // RebuildChildren, which would clear and recreate the parent's children, including the
        // node being set up.
        SetupScript((node.Parent as ScriptTreeNode)?.Script, ((ScriptActionTreeNode)node).ScriptAction, nodeIndex);
        (node.Parent as ScriptTreeNode)?.HookScript();
      }
      else
      {
        // There isn't a valid script
        SetupScript(null, null);
      }
    }

    // Creates a copy of the actual script configuration that we can work with temporarily
    private void CreateWorkingCopy()
    {
      m_ScriptChanges.CreateWorkingCopy();

      // Mark that settings have NOT changed yet
      SettingsChanged = false;
    }

    private void ApplyWorkingCopy()
    {
      m_ScriptChanges.ApplyWorkingCopy();
    }

    private void DestroyWorkingCopy()
    {
      m_ScriptChanges.DestroyWorkingCopy();
    }
    private void CancelWorkingCopy()
    {
      m_ScriptChanges.CancelWorkingCopy();
    }

    /// <summary>
    /// Runs at most once. The flag is set even if a teardown step throws, so teardown is never
    /// retried.
    /// </summary>
    private void CleanUp()
    {
      if (m_bDisposed)
      {
        return;
      }

      try
      {
        UnhookTreeView();

        // Destroy the cloned script objects with no care where they came from
        DestroyWorkingCopy();

        SetupScript(null, null);
      }
      catch{}

      m_bDisposed = true;
    }

    /// <summary>
    /// Returns the first top-level script node whose script IsSame as the given one. A null script
    /// or collection gives null.
    /// </summary>
    private TreeNode GetScriptNode(Interfaces.IScript script, TreeNodeCollection nodes)
    {
      if (script == null || nodes == null)
      {
        // Didn't find any script
        return null;
      }

      foreach (TreeNode treeNode in nodes)
      {
        if (treeNode is ScriptTreeNode)
        {
          if (((ScriptTreeNode)treeNode).Script?.IsSame(script)==true)
          {
            // This is the node that contains the script that was found (not same reference)
            return treeNode;
          }
        }
      }

      // Didn't find the script
      return null;
    }

    /// <summary>
    /// Depth-first search. With rowIndex &gt;= 0, a match directly in nodes counts only at that
    /// position. The recursive call passes -1, so nested matches are accepted at any position.
    /// Example: action A at rows 1 and 3 with rowIndex 3 returns the node at index 3 and skips
    /// index 1.
    /// </summary>
    private TreeNode GetScriptActionNode(Interfaces.IScriptAction scriptAction, TreeNodeCollection nodes, int rowIndex = -1)
    {
      if (scriptAction == null || nodes == null)
      {
        // Didn't find the action
        return null;
      }

      foreach (TreeNode treeNode in nodes)
      {
        if (treeNode is ScriptActionTreeNode)
        {
          int nodeIndex = nodes.IndexOf(treeNode);

          if (((ScriptActionTreeNode)treeNode).ScriptAction == scriptAction)
          {
            // It's in the right parent node, now the index goes second
            if (rowIndex >= 0)
            {
              if (nodeIndex == rowIndex)
              {
                return treeNode;
              }
            }
            else
            {
              // Found a match, index is less important that we can ignore it now
              return treeNode;
            }
          }
        }

        // Now check all the children of that node
        TreeNode foundInSubNode = GetScriptActionNode(scriptAction, treeNode.Nodes);
        if (foundInSubNode != null)
        {
          return foundInSubNode;
        }
      }

      // Not found, return null
      return null;
    }

    private void HookTreeView()
    {
      tvMacros.AfterSelect += new TreeViewEventHandler(tvMacros_AfterSelect);
    }

    private void UnhookTreeView()
    {
      tvMacros.AfterSelect -= new TreeViewEventHandler(tvMacros_AfterSelect);
    }

    private void HookScriptSetupControl()
    {
      this.scriptSetupControl.ScriptActionsChanged += new EventHandler(this.scriptSetupControl_ScriptActionsChanged);
      this.scriptSetupControl.ScriptNameChanged += new EventHandler(this.scriptSetupControl_ScriptNameChanged);
      this.scriptSetupControl.SelectedActionChanged += new EventHandler<int>(this.scriptSetupControl_SelectedActionChanged);
      this.scriptSetupControl.ConfigureActionRequested += new System.ComponentModel.CancelEventHandler(this.scriptSetupControl_ConfigureActionRequested);
    }

    private void UnhookScriptSetupControl()
    {
      this.scriptSetupControl.ScriptActionsChanged -= new EventHandler(this.scriptSetupControl_ScriptActionsChanged);
      this.scriptSetupControl.ScriptNameChanged -= new EventHandler(this.scriptSetupControl_ScriptNameChanged);
      this.scriptSetupControl.SelectedActionChanged -= new EventHandler<int>(this.scriptSetupControl_SelectedActionChanged);
      this.scriptSetupControl.ConfigureActionRequested -= new System.ComponentModel.CancelEventHandler(this.scriptSetupControl_ConfigureActionRequested);
    }

    /// <summary>
    /// Control events are detached while the control loads the script. Any events raised during
    /// loading then never reach the handlers here, which would mark settings changed or move the
    /// tree selection.
    /// </summary>
    private void SetupScript(Interfaces.IScript script, Interfaces.IScriptAction selectedScriptAction, int index = -1)
    {
      UnhookScriptSetupControl();

      m_ActiveScript = script;

      scriptSetupControl.SetScript(m_ActiveScript, selectedScriptAction, index);

      // Grey out the view if necessary
      scriptSetupControl.Enabled = m_ActiveScript != null;

      // When a script is selected, you can delete it or duplicate it
      btnDelete.Enabled = (m_ActiveScript != null && selectedScriptAction == null);
      // Delete and Duplicate apply only when a script itself is selected, not one of its actions.
      btnDuplicate.Enabled = (m_ActiveScript != null && selectedScriptAction == null);

      HookScriptSetupControl();
    }

    private void AddNewScript()
    {
      // Make a new script with some default name
      Script newScript = new Script(Script.GetNewDefaultScriptName());

      // Add it using the proper queing structure
      m_ScriptChanges.AddScript(newScript);

      // Make a new node for this script
      ScriptTreeNode node = new ScriptTreeNode(newScript);
      tvMacros.Nodes.Add(node);

      // Make this node the active selection
      tvMacros.SelectedNode = node;

      // Setup the view
      SetupByNode(tvMacros.SelectedNode);
    }

    /// <summary>
    /// A script still used by others in the working copy is not removed; its users are listed
    /// instead. Otherwise the selection moves to the node now at the same position, or to the new
    /// last one. Example: with 4 scripts, deleting index 3 leaves 3 and selects index min(3, 2) =
    /// 2.
    /// </summary>
    private void DeleteCurrentScript()
    {
      if (m_ActiveScript == null)
      {
        return;
      }

      List<Interfaces.IScriptUserName> usedBy;
      bool bUsed = m_ScriptChanges.ScriptManagerCloned.ScriptInUse(m_ActiveScript, out usedBy);
      if (bUsed)
      {
        string scriptUserString = this.GetUsedBy(usedBy);

        string message = string.Format(Properties.Resources.IDS_DELETE_SCRIPT_USED, m_ActiveScript.Name, System.Environment.NewLine, scriptUserString);

        PerceptionMessageBox.Show(this, message, this.Text,
          PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        return;
      }

      // Determine the index of the current script
      int index = tvMacros.Nodes.IndexOf(tvMacros.SelectedNode);

      // Remove the script
      m_ScriptChanges.RemoveScript(m_ActiveScript);
      
      // Removing the selected node changes the tree's selection. The handler is off here so that
      // change runs no setup, and the follow-up selection below is set up explicitly.
      UnhookTreeView();
      tvMacros.Nodes.Remove(tvMacros.SelectedNode);
      HookTreeView();

      // Select the last script that *could have* been in its previous spot.
      if (tvMacros.Nodes.Count > 0)
      {
        index = Math.Min(index, tvMacros.Nodes.Count - 1);
        tvMacros.SelectedNode = tvMacros.Nodes[index];

        SetupByNode(tvMacros.SelectedNode);
      }
      else
      {
        // There isn't a valid script
        SetupScript(null, null);
      }
    }

    private void DuplicateCurrentScript()
    {
      if (m_ActiveScript == null)
      {
        return;
      }

      Interfaces.IScript copy = m_ScriptChanges.ScriptManagerCloned.DuplicateScript(m_ActiveScript);
      Script.MakeUnique(copy as Script);
      m_ScriptChanges.AddScript(copy);

      // Add a node for this script
      ScriptTreeNode node = new ScriptTreeNode(copy);
      tvMacros.Nodes.Add(node);

      // Make this node the active selection
      tvMacros.SelectedNode = node;

      // Setup the view
      SetupByNode(tvMacros.SelectedNode);
    }

    /// <summary>
    /// Joins the users' ItemName values with ", ", for example "Key 1, Key 2". A null or empty list
    /// gives an empty string.
    /// </summary>
    private string GetUsedBy(List<Interfaces.IScriptUserName> scripts)
    {
      string usedBy = String.Empty;
      if (scripts == null)
      {
        return usedBy;
      }
      foreach (Interfaces.IScriptUserName s in scripts)
      {
        if (!string.IsNullOrEmpty(usedBy))
        {
          usedBy += ", ";
        }
        usedBy += ((Interfaces.IScriptUserName)s).ItemName;
      }
      return usedBy;
    }

    #endregion
    #region Private Properties

    /// <summary>
    /// True if the settings of a script or action changed, False if not
    /// When the setting is changed, the apply button is enabled
    /// </summary>
    private bool SettingsChanged
    {
      get
      {
        return m_bSettingsChanged;
      }
      // The Apply button is enabled exactly when the flag is true.
      set
      {
        m_bSettingsChanged = value;
        btnApply.Enabled = m_bSettingsChanged;
      }
    }

    #endregion
  }
}
