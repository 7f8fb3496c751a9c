using System.Drawing;
using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>
    /// A tree view with check boxes whose parent nodes show three states: checked when all their children are,
    /// unchecked when none is, and mixed otherwise. Checking a parent checks its children.
    /// </summary>
    public class ThreeStateTreeView : TreeView
    {
        private const int Unchecked = 0;
        private const int Checked = 1;
        private const int Mixed = 2;
        private bool _updating;
        private bool _disabled;

        public ThreeStateTreeView()
        {
            CheckBoxes = true;
        }

        /// <summary>Sets every parent node's state from its children; call once the nodes are filled.</summary>
        public void Initialize()
        {
            _updating = true;
            try
            {
                foreach (TreeNode node in Nodes)
                    UpdateParentState(node);
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>Whether the user's checks are refused (read-only).</summary>
        public void DisableNodes(bool disable)
        {
            _disabled = disable;
            ForeColor = disable ? SystemColors.GrayText : SystemColors.WindowText;
        }

        /// <summary>The node's state: 0 unchecked, 1 checked, 2 mixed (some children checked).</summary>
        private static int GetState(TreeNode node)
        {
            if (node.Nodes.Count == 0)
                return node.Checked ? Checked : Unchecked;
            int state = -1;
            foreach (TreeNode child in node.Nodes)
            {
                int childState = GetState(child);
                if (state < 0)
                    state = childState;
                else if (state != childState)
                    return Mixed;
            }
            return state;
        }

        protected override void OnBeforeCheck(TreeViewCancelEventArgs e)
        {
            if (_disabled && !_updating)
                e.Cancel = true;
            base.OnBeforeCheck(e);
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (!_updating)
            {
                _updating = true;
                try
                {
                    SetChildren(e.Node, e.Node.Checked);
                    for (TreeNode parent = e.Node.Parent; parent != null; parent = parent.Parent)
                        parent.Checked = GetState(parent) == Checked;
                }
                finally
                {
                    _updating = false;
                }
            }
            base.OnAfterCheck(e);
        }

        private static void SetChildren(TreeNode node, bool isChecked)
        {
            foreach (TreeNode child in node.Nodes)
            {
                child.Checked = isChecked;
                SetChildren(child, isChecked);
            }
        }

        private static void UpdateParentState(TreeNode node)
        {
            if (node.Nodes.Count == 0)
                return;
            foreach (TreeNode child in node.Nodes)
                UpdateParentState(child);
            node.Checked = GetState(node) == Checked;
        }
    }
}
