using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Perception.Interfaces;
using Perception.UserKeys.Scripts;

namespace Perception.UserKeys
{
    /// <summary>
    /// Keeps the script actions the program offers (the scripts among them) and the users of scripts, and opens
    /// the script manager dialog.
    /// </summary>
    public class ScriptManager : IScriptManager
    {
        private readonly List<IScriptAction> _availableActions = new List<IScriptAction>();
        private readonly List<IScriptUser> _users = new List<IScriptUser>();

        /// <summary>The actions a script may use, the scripts included.</summary>
        public ReadOnlyCollection<IScriptAction> AvailableActions
        {
            get { lock (_availableActions) return new ReadOnlyCollection<IScriptAction>(new List<IScriptAction>(_availableActions)); }
        }

        public void RegisterAction(IScriptAction action)
        {
            lock (_availableActions)
                if (action != null && !_availableActions.Contains(action))
                    _availableActions.Add(action);
        }

        public void AddScript(IScript script)
        {
            RegisterAction(script as IScriptAction);
        }

        public void RemoveScript(IScript script)
        {
            lock (_availableActions)
                _availableActions.Remove(script as IScriptAction);
        }

        /// <summary>A copy under a new name and identity, holding copies of the plain actions and the same nested scripts.</summary>
        public IScript DuplicateScript(IScript script)
        {
            var copy = (Script)ScriptSetupContext.Clone((IScriptAction)script);
            Script.MakeUnique(copy);
            ((IScript)copy).Name = Script.GetNewDefaultScriptName();
            return copy;
        }

        /// <summary>A new action of the kind the offered one is.</summary>
        public IScriptAction CreateAction(IScriptAction action)
        {
            return action is IScript ? action : ScriptSetupContext.Clone(action);
        }

        public IUserRegistrationObject RegisterScriptUser(IScriptUser user)
        {
            lock (_users)
                if (!_users.Contains(user))
                    _users.Add(user);
            return new UserRegistrationObject(user, this);
        }

        public bool IsRegistered(IScriptUser user)
        {
            lock (_users)
                return _users.Contains(user);
        }

        public void UnregisterScriptUser(IScriptUser user)
        {
            lock (_users)
                _users.Remove(user);
        }

        /// <summary>The scripts that hold the script among their statements, and the registered users that run it.</summary>
        public bool ScriptInUse(IScript script, out List<IScriptUserName> users)
        {
            users = new List<IScriptUserName>();
            foreach (Script other in AvailableActions.OfType<Script>())
                if (!other.IsSame(script) && ((IScript)other).Statements.OfType<Script>().Any(s => s.IsSame(script)))
                    users.Add(other);
            lock (_users)
                users.AddRange(_users.Where(u => u.UsesScript(script)).Cast<IScriptUserName>());
            return users.Count > 0;
        }

        public DialogResult ExecuteDialog(IWin32Window owner)
        {
            using (var form = new ScriptManagerForm(null))
                return form.ShowDialog(owner);
        }

        /// <summary>A script is recursive when it reaches itself through its nested scripts; callStack is the way.</summary>
        internal static bool IsRecursive(Script script, out List<IScript> callStack)
        {
            callStack = new List<IScript>();
            var found = new List<IScript>();
            foreach (Script nested in ((IScript)script).Statements.OfType<Script>())
                if (IsUsing(nested, script, callStack, found))
                    return true;
            return false;
        }

        /// <summary>
        /// True when candidate is target or runs it through its nested scripts; callStack then lists the scripts from
        /// candidate to target. found keeps the scripts already searched.
        /// </summary>
        internal static bool IsUsing(Script candidate, IScript target, List<IScript> callStack, List<IScript> found)
        {
            if (candidate == null)
                return false;
            callStack.Add(candidate);
            if (candidate.IsSame(target))
                return true;
            if (!found.Contains(candidate))
            {
                found.Add(candidate);
                foreach (Script nested in ((IScript)candidate).Statements.OfType<Script>())
                    if (IsUsing(nested, target, callStack, found))
                        return true;
            }
            callStack.RemoveAt(callStack.Count - 1);
            return false;
        }
    }
}
