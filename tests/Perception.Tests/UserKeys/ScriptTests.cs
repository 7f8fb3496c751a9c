/*
 * Covers user-key script actions: refusal of script playback without the macro licence, actions
 * that move cursor 1 of the active display between local extremes and triggers, a go-to action
 * that reads its position from a pool variable, the script setup context's working copy with apply
 * and cancel, and the script manager dialog. Context stands in for the host: it records every
 * message, hands back the result each action proposes, has no owner window and returns actions
 * unchanged for clone and original. Dispose clears the active display and removes "NavDisplay"
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.UserKeys;
using Perception.UserKeys.Scripting;
using Perception.UserKeys.Scripts;
using Xunit;

namespace Perception.Tests.UserKeys
{
    public class ScriptTests : IDisposable
    {
        private readonly Context _context = new Context();

        public void Dispose()
        {
            ComponentManager.Instance.ActiveDisplay = null;
            ComponentManager.Instance.Remove("NavDisplay");
        }

        /// <summary>
        /// Minimal host for running actions: no dialogs, only a record of the messages they would
        /// show.
        /// </summary>
        private class Context : IScriptContext
        {
            public readonly List<string> Messages = new List<string>();
            public IWin32Window OwnerWindow { get { return null; } }
            /// <summary>
            /// Returns the action's own result unchanged, so the test sees both the message and the
            /// outcome the action chose.
            /// </summary>
            public ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
            {
                Messages.Add(message);
                return actionResult;
            }
            /// <summary>
            /// No cloning: the same action object is handed back.
            /// </summary>
            public IScriptAction GetClone(IScriptAction action) { return action; }
            public IScriptAction GetOriginal(IScriptAction action) { return action; }
        }

        /// <summary>
        /// Cursors start at 0 and 8, the full range of the wave.
        /// </summary>
        private static Components.Display ShowWave()
        {
            // Local maxima at t = 2 and t = 6, local minimum at t = 4.
            return new SampleSource("Wave", 0.0, 1.0, new double[] { 0, 1, 3, 1, 0, 2, 5, 2, 0 })
                .ShowOnActiveDisplay("NavDisplay", 0.0, 8.0);
        }

        [Fact]
        public void ScriptPlaybackStaysBehindTheMacroLicence()
        {
            Components.Display display = ShowWave();
            IScript script = new Script("Two steps");
            script.Add(new GoToNextLocalMaxScriptAction());
            script.Add(new GoToNextLocalMaxScriptAction());
            Assert.Equal(2, script.Statements.Count);

            // The script is run as an action itself, through the same context.
            ScriptActionResult result = ((IScriptAction)script).RunAction(_context);

            // The key stand-in grants no enterprise package: the script is refused and nothing moves.
            Assert.False(UserKeyManager.Instance.MacrosAllowed);
            Assert.Equal(ScriptActionResult.ScriptAbort, result);
            Assert.Equal(new[] { Perception.UserKeys.Properties.Resources.IDS_SCRIPT_NOT_ALLOWED }, _context.Messages);
            // Cursor 1 stays at its start position 0.
            Assert.Equal(0.0, display.TimeDisplay.GetCursorPosition(1));
        }

        [Fact]
        public void CursorNavigationActionsMoveTheActiveCursorOfTheActiveDisplay()
        {
            Components.Display display = ShowWave();
            display.TimeDisplay.Triggers.AddRange(new[] { 1.5, 7.0 });

            // From cursor 1 at 0 the next local maximum is t = 2, then t = 6; the previous local
            // minimum from 6 is t = 4.
            Assert.Equal(ScriptActionResult.Success, new GoToNextLocalMaxScriptAction().RunAction(_context));
            Assert.Equal(2.0, display.TimeDisplay.GetCursorPosition(1));
            Assert.Equal(ScriptActionResult.Success, new GoToNextLocalMaxScriptAction().RunAction(_context));
            Assert.Equal(6.0, display.TimeDisplay.GetCursorPosition(1));
            Assert.Equal(ScriptActionResult.Success, new GoToPrevLocalMinScriptAction().RunAction(_context));
            Assert.Equal(4.0, display.TimeDisplay.GetCursorPosition(1));
            // The previous trigger from t = 4 is 1.5, since 7.0 lies after the cursor.
            Assert.Equal(ScriptActionResult.Success, new GoToPrevTriggerScriptAction().RunAction(_context));
            Assert.Equal(1.5, display.TimeDisplay.GetCursorPosition(1));

            // Nothing before the first trigger: the cursor stays and the action reports an error.
            Assert.Equal(ScriptActionResult.Error, new GoToPrevTriggerScriptAction().RunAction(_context));
            Assert.Equal(1.5, display.TimeDisplay.GetCursorPosition(1));
            // These actions report success or error only through their result, with no message to
            // the user.
            Assert.Empty(_context.Messages);
        }

        [Fact]
        public void GotoSpecifiedPositionReadsItsPositionFromAPoolVariableAndNeedsADisplay()
        {
            // The action is built through its serialization constructor, so it can be given a pool
            // variable name as its X position with centring switched on.
            var info = new SerializationInfo(typeof(GotoSpecifiedPositionScriptAction), new FormatterConverter());
            info.AddValue("XPosition", "Nav.Target");
            info.AddValue("CenterDisplayAtCursor", true);
            var action = new GotoSpecifiedPositionScriptAction(info, new StreamingContext());

            // No display is shown yet, so the action fails and says so.
            Assert.Equal(ScriptActionResult.Error, action.RunAction(_context));
            Assert.Equal(new[] { Perception.UserKeys.Properties.Resources.IDS_ACTION_GOTO_TRIGGER_NO_DISPLAY }, _context.Messages);

            Components.Display display = ShowWave();
            UserKeyManager.Instance.PoolValuesManager.SetValue("Nav.Target", 5.0, "s");
            Assert.Equal(ScriptActionResult.Success, action.RunAction(_context));
            Assert.Equal(5.0, display.TimeDisplay.GetCursorPosition(1));
            // CenterDisplayAtCursor also moves the view centre to the new cursor position.
            Assert.Equal(5.0, display.TimeDisplay.ViewCenter);

            // An unconfigured position run without an owner window is no number.
            Assert.Equal(ScriptActionResult.Error, new GotoSpecifiedPositionScriptAction().RunAction(_context));
            // The no-display message is still first, so the new one is second in the list.
            Assert.Equal(Perception.UserKeys.Properties.Resources.IDS_ACTION_GOTO_TRIGGER_NO_NUMBER, _context.Messages[1]);
        }

        [Fact]
        public void TheScriptManagerDialogWorksOnACopyThatApplyWritesBackAndCancelDrops()
        {
            // "User" holds "First" as a statement, which later makes "First" count as in use.
            var manager = new ScriptManager();
            var first = new Script("First");
            ((IScript)first).Add(new GoToNextLocalMaxScriptAction());
            manager.AddScript(first);
            var user = new Script("User");
            ((IScript)user).Add(first);
            manager.AddScript(user);

            var context = new ScriptSetupContext(manager);
            // The working copy is a cloned manager; its script is found by IsSame, since it is a
            // different object from the original.
            context.CreateWorkingCopy();
            var copy = (IScript)context.ScriptManagerCloned.AvailableActions.OfType<Script>().Single(s => s.IsSame(first));
            Assert.NotSame(first, copy);
            copy.Name = "Renamed";
            copy.Add(new GoToPrevTriggerScriptAction());
            var added = new Script("Added");
            context.AddScript(added);
            // Changes to the copy leave the original script untouched until they are applied.
            Assert.Equal("First", ((IScript)first).Name);
            Assert.Single(((IScript)first).Statements);

            // Apply writes the new name, the extra statement and the added script back into the
            // original manager.
            context.ApplyWorkingCopy();
            Assert.Equal("Renamed", ((IScript)first).Name);
            Assert.Equal(new[] { typeof(GoToNextLocalMaxScriptAction), typeof(GoToPrevTriggerScriptAction) },
                ((IScript)first).Statements.Select(a => a.GetType()));
            Assert.Contains(added, manager.AvailableActions);

            List<IScriptUserName> users;
            // Use is reported through the script names of its users, here only "User".
            Assert.True(context.ScriptManagerCloned.ScriptInUse(first, out users));
            Assert.Equal(new[] { "User" }, users.Select(u => u.ItemName));

            context.RemoveScript(context.ScriptManagerCloned.AvailableActions.OfType<Script>().Single(s => s.IsSame(added)));
            // Cancel drops the removal made in the copy, so the original manager still has the
            // added script.
            context.CancelWorkingCopy();
            Assert.Contains(added, manager.AvailableActions);
        }

        [Fact]
        public void TheScriptManagerDialogListsTheProgramsScripts()
        {
            var script = new Script("Listed");
            // The script goes into the program-wide manager, and the finally block takes it out
            // again so later tests do not see it.
            UserKeyManager.Instance.ScriptManager.AddScript(script);
            try
            {
                // The form is given the script, which it shows as the selected node.
                using (var form = new ScriptManagerForm(script))
                {
                    TreeView tree = AllControls(form).OfType<TreeView>().Single();
                    Assert.Contains("Listed", tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal("Listed", tree.SelectedNode.Text);

                    // The action search offers the program's cursor-navigation actions.
                    var actions = AllControls(form).OfType<Perception.UserKeys.Usercontrols.ScriptActionSetupControl>().Single();
                    string text = Perception.UserKeys.Properties.Resources.IDS_ACTION_NEXT_LOCAL_MAX;
                    // Searching for the action's display text finds exactly one matching action.
                    Assert.Equal(new[] { text }, actions.GetObjects(text).Select(o => o.ToString()));
                }
            }
            finally
            {
                UserKeyManager.Instance.ScriptManager.RemoveScript(script);
            }
        }

        /// <summary>
        /// Same depth-first walk over all nested controls as in the sheet tests.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }
}
