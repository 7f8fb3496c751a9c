/*
 * Keeps its own list of action objects and mirrors it into the action list box as names, so every
 * edit changes _list first and then rebuilds the box through FillActions. Typing in the search box
 * asks the info provider for matches, and adding one asks the provider to create an action, which
 * is inserted after the selection. Keys on the action box delete and reorder entries, and each
 * change raises ActionListChanged. Without a provider no search results appear and names come from
 * Convert.ToString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Controls.Search;

namespace Perception.Controls
{
    /// <summary>
    /// Edits a list of actions: a search box whose results (from the info provider) are added with Enter or a
    /// double click, the list itself with Delete, move up/down (Ctrl+Up/Down) and double click to configure.
    /// </summary>
    public class ActionListComposer : UserControl
    {
        private readonly TextBox _search = new TextBox { Dock = DockStyle.Top };
        private readonly ListBox _results = new ListBox { Dock = DockStyle.Top, Height = 80 };
        private readonly ListBox _actions = new ListBox { Dock = DockStyle.Fill };
        private List<object> _list = new List<object>();

        public ActionListComposer()
        {
            // The Fill box is added first and the search box last, so docking puts the search box
            // on top, the results under it and the action list in the space left.
            Controls.Add(_actions);
            Controls.Add(_results);
            Controls.Add(_search);
            _search.TextChanged += (s, e) => FillResults();
            _search.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) AddResult(); };
            _results.DoubleClick += (s, e) => AddResult();
            _actions.SelectedIndexChanged += (s, e) => SelectedActionChanged?.Invoke(this, _actions.SelectedIndex);
            _actions.DoubleClick += (s, e) => ConfigureActionRequested?.Invoke(this, new CancelEventArgs());
            _actions.KeyDown += ActionsKeyDown;
        }

        public event EventHandler ActionListChanged;
        public event EventHandler<int> SelectedActionChanged;
        public event CancelEventHandler ConfigureActionRequested;

        public ActionListComposerInfoProvider ActionListComposerInfoProvider { get; set; }

        /// <summary>Handed to the actions that are configured (IConfigurable) from the list.</summary>
        public object ConfigurableContext { get; set; }

        /// <summary>
        /// Both directions copy: editing the returned list changes nothing here, and a null value
        /// becomes an empty list.
        /// </summary>
        public List<object> CurrentActionList
        {
            get { return new List<object>(_list); }
            set
            {
                _list = value == null ? new List<object>() : new List<object>(value);
                FillActions();
            }
        }

        public object SelectedAction
        {
            get { return _actions.SelectedIndex < 0 ? null : _list[_actions.SelectedIndex]; }
            // An object not in the list gives -1, which clears the selection.
            set { _actions.SelectedIndex = _list.IndexOf(value); }
        }

        public int SelectedActionIndex
        {
            get { return _actions.SelectedIndex; }
            // An index past the end clears the selection instead of selecting a missing row.
            set { _actions.SelectedIndex = value < _list.Count ? value : -1; }
        }

        public override void Refresh()
        {
            FillActions();
            base.Refresh();
        }

        private string NameOf(object action)
        {
            return ActionListComposerInfoProvider == null ? Convert.ToString(action) : ActionListComposerInfoProvider.GetActionName(action);
        }

        private void FillActions()
        {
            // The old selection index is restored only while it is still in range; after
            // Items.Clear an out-of-range one stays cleared, e.g. index 3 with three items left.
            int selected = _actions.SelectedIndex;
            _actions.Items.Clear();
            foreach (object action in _list)
                _actions.Items.Add(NameOf(action));
            if (selected < _actions.Items.Count)
                _actions.SelectedIndex = selected;
        }

        private void FillResults()
        {
            _results.Items.Clear();
            if (ActionListComposerInfoProvider == null || _search.TextLength == 0)
                return;
            foreach (ISearchControlResultObject result in ActionListComposerInfoProvider.GetObjects(_search.Text))
                _results.Items.Add(result);
            // The first match is preselected so Enter in the search box adds it directly.
            if (_results.Items.Count > 0)
                _results.SelectedIndex = 0;
        }

        private void AddResult()
        {
            var result = _results.SelectedItem as ISearchControlResultObject;
            object action = result == null || ActionListComposerInfoProvider == null ? null : ActionListComposerInfoProvider.CreateAction(result);
            if (action == null)
                return;
            // Inserts after the selected action, or appends when none is selected: with [A, B, C]
            // and B selected the new action goes to index 2, giving [A, B, X, C], and X is then
            // selected.
            int index = _actions.SelectedIndex < 0 ? _list.Count : _actions.SelectedIndex + 1;
            _list.Insert(index, action);
            FillActions();
            _actions.SelectedIndex = index;
            // Clearing the search text also empties the results through the TextChanged handler.
            _search.Clear();
            ActionListChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ActionsKeyDown(object sender, KeyEventArgs e)
        {
            int index = _actions.SelectedIndex;
            if (index < 0)
                return;
            int target = index;
            if (e.KeyCode == Keys.Delete)
                _list.RemoveAt(index);
            else if (e.Control && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                target = e.KeyCode == Keys.Up ? index - 1 : index + 1;
                // A move past either end, or of an action the provider marks unmovable, does
                // nothing; without a provider every action can move.
                if (target < 0 || target >= _list.Count || (ActionListComposerInfoProvider != null && !ActionListComposerInfoProvider.IsMovableAction(_list[index])))
                    return;
                object action = _list[index];
                _list.RemoveAt(index);
                _list.Insert(target, action);
            }
            else
                return;
            // Only Delete and Ctrl+Up/Down reach here; other keys returned early and stay
            // unhandled.
            e.Handled = true;
            FillActions();
            // The clamp keeps the selection in range after a delete: removing the last of [A, B]
            // selects A, and removing the only item gives -1.
            _actions.SelectedIndex = Math.Min(target, _list.Count - 1);
            ActionListChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
