namespace Perception.UserKeys.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Runtime.Serialization;

    using Perception.Common;
    using Perception.Interfaces;
    using Perception.UserKeys.Properties;

    using PercErr = Win32.percLib32;

    /// <summary>
    /// This is a general purpose script that may be stored as part of a key configuration file. The script manages a
    /// set of actions that may be played back when it is run. Each of these actions is performed in the sequence that
    /// it is stored in the description.
    /// 
    /// You use this class to create a new script, or to modify an existing script. To create a new script, create an 
    /// instance of this script and add the actions that you want to occur when you run the script. To modify an existing 
    /// script, create an instance of this script and add, or remove, the actions that you want to change.
    /// 
    /// The script is run using <see cref="IScriptAction.RunAction"/> method. There are no immediate side effects from calling
    /// either the <see cref="IScript.Add"/> or the <see cref="IScript.Remove"/> methods.
    /// </summary>
    internal class Script : IScript, IScriptUserName, IScriptAction, ISerializable, INotifyPropertyChanged, IDisposable, IScriptActionInfo
    {
        #region setup-info
        internal static int s_ScriptCounter = 0;
        /// <summary>
        /// One lock shared by every script, so it guards all action lists at once. Monitor locks
        /// are re-entrant, so Synchronize and ActionListChanged can call Add, Remove and Statements
        /// while already holding it.
        /// </summary>
        private static object s_Lock = new object();
        #endregion

        #region internal_fields
        // The actions that specify that operations this script needs to perform to carry out the user's wishes.
        private List<IScriptAction> m_ScriptActions;

        // The name of the script. 
        private string m_Name;
        // The identifier of this script. Used for generation of unique strings when names are the same.
        private Guid m_Identifier;
        #endregion

        // the strings used for serialization purposes
        private const string Field_Statements = "Statements";
        private const string Field_Name = "Name";
        private const string Field_Identifier = "Identifier";

        public Script() : this(string.Empty)
        {
        }

        public Script(string name)
        {
            m_ScriptActions = new List<IScriptAction>();
            m_Name = name;
            m_Identifier = Guid.NewGuid();
        }

        internal static string GetNewDefaultScriptName()
        {
            // The counter is incremented before formatting, so the first default name uses 1.
            return string.Format(Resources.IDS_SCRIPTNAME_FORMAT, ++s_ScriptCounter);
        }

        #region implement custom-serialization

        /// <summary>
        /// This constructor is used to deserialize the script.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> that stores the persisted values for the script.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/> describing the source of serialization. Ignored in this implementation.
        /// </param>
        protected Script(SerializationInfo info, StreamingContext context)
        {
            // Migrate the values stored in the serialized information back into the properties and fields.
            m_ScriptActions = Tools.GetValue(info, Field_Statements, new List<IScriptAction>());
            // A missing field loads as an empty name. A missing action list loads as an empty
            // list.
            m_Name = Tools.GetValue(info, Field_Name, "");
            m_Identifier = Tools.GetValue(info, Field_Identifier, new Guid());
        }

        /// <summary>
        /// Sets the information to be serialized.
        /// </summary>
        /// <param name="info">
        /// Contains the information to serialize.
        /// </param>
        /// <param name="context">
        /// Describes the possible destinations for the serialization. Not used in this implementation.
        /// </param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Held so the list cannot change while it is being written out.
            lock (s_Lock)
            {
                info.AddValue(Field_Statements, m_ScriptActions);
                info.AddValue(Field_Name, m_Name);
                info.AddValue(Field_Identifier, m_Identifier);
            }
        }
        #endregion

        #region implement-interface-methods

        void IScript.Add(IScriptAction action)
        {
            Add(action);
            FireStatementsChanged();
        }

        void IScript.Insert(int index, IScriptAction action)
        {
            lock (s_Lock)
            {
                // Unlike Add, null is not filtered here. An index outside 0 to Count throws
                // ArgumentOutOfRangeException.
                m_ScriptActions.Insert(index, action);
            }
            FireStatementsChanged();
        }

        void IScript.Remove(IScriptAction action)
        {
            Remove(action);
            FireStatementsChanged();
        }
        #endregion

        #region implement-interface-properties

        /// <summary>
        /// Returns a copy taken under the lock. RunAction, Synchronize and ActionListChanged loop
        /// over this snapshot, so removing actions inside those loops does not break the
        /// enumeration.
        /// </summary>
        ReadOnlyCollection<IScriptAction> IScript.Statements { get { lock (s_Lock) { return new ReadOnlyCollection<IScriptAction>(new List<IScriptAction>(m_ScriptActions)); } } }
        string IScript.Name { get { return Name; } set { Name = value; } }
        string IScriptUserName.ItemName { get { return Name; } }
        string IScriptUserName.ComponentName { get { return Resources.IDS_ACTIONLIST_COMPONENT; } }
        #endregion

        #region implement-interface-functions

        bool IScript.IsLastAction(IScriptAction action)
        {
            lock (s_Lock)
            {
                // Precondition: the script has at least one action, because Last() throws on an
                // empty list. When the last action is itself a script, the check goes down into
                // it, so an action counts as last only if it ends the innermost nested script.
                var lastAction = m_ScriptActions.Last();
                if (lastAction is IScript)
                {
                    IScript script = (IScript)lastAction;
                    return (script.IsLastAction(action));
                }
                return lastAction == action;
            }
        }
        #endregion

        #region implement-IScriptAction

        // implement the method that allows this script to be run
        ScriptActionResult IScriptAction.RunAction(IScriptContext context)
        {
            try
            {
                // Corrective action invariant enforcement - Prevent the script from running if macros are disabled.
                if (!UserKeyManager.Instance.MacrosAllowed)
                {
                    // ScriptAbort, unless the context replaces it, so that enclosing scripts stop
                    // as well.
                    return HandleError(
                        context,
                        string.Format(Resources.IDS_SCRIPT_NOT_ALLOWED, Environment.NewLine),
                        ScriptActionResult.ScriptAbort);
                }

                var script = (IScript)this;
                List<IScript> callStack;

                // Corrective action invariant enforcement - detect recursion and check for a null action
                if (ScriptManager.IsRecursive(this, out callStack) == true)
                {
                    var msg = script.Name;
                    return HandleError(context, string.Format(Resources.IDS_SCRIPT_RECURSIVE_ERROR, msg), ScriptActionResult.Error);
                }

                // Play back the statements.
                var statements = script.Statements;
                foreach (IScriptAction scriptAction in statements)
                {
                    // Add never stores null, but Insert and deserialization can.
                    if (scriptAction == null)
                    {
                        // corrective action invariant
                        continue;
                    }
                    var actionResult = scriptAction.RunAction(context);
                    // Only ScriptAbort stops playback. Error lets the next action run. The abort
                    // result is returned unchanged, so enclosing scripts stop in turn.
                    if (ResultIsFatal(actionResult))
                    {
                        return actionResult;
                    }
                }
                return ScriptActionResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception becomes an Error result, so one failing action does not escape to
                // the caller.
                PercErr.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return HandleError(context, Resources.IDS_SCRIPT_UNKNOWN_ERROR, ScriptActionResult.Error);
            }
        }

        private bool ResultIsFatal(ScriptActionResult res)
        {
            switch (res)
            {
                case ScriptActionResult.Success:
                case ScriptActionResult.Error:
                    return false;
                case ScriptActionResult.ScriptAbort:
                    return true;
                // Values not listed here are treated as non-fatal after the assert, so playback
                // continues.
                default:
                    {
                        var message = "ResultIsFatal: Unsupported value for ScriptActionResult";
                        PercErr.PERC_ASSERT(false, message, PercErr.PercSeverity.eBadCoding);
                        return false;
                    }
            }
        }

        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            // With a context, the user's reply can replace the result, for example turning Error
            // into ScriptAbort. Without one, the message only goes to an assert and the given
            // result is returned.
            if (context != null)
            {
                actionResult = context.NotifyUser(this, message, actionResult);
            }
            else
            {
                PercErr.PERC_ASSERT(false, message, PercErr.PercSeverity.eMsgWarn);
            }
            return actionResult;
        }
        #endregion

        #region internal_methods

        #endregion

        #region PrivateFunctions

        private void Add(IScriptAction action)
        {
            lock (s_Lock)
            {
                if (action != null)
                {
                    m_ScriptActions.Add(action);
                }
            }
        }

        #region event-properties

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region event-handlers

        private void FireStatementsChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Field_Statements));
            }
        }

        private void FireNameChanged()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Field_Name));
            }
        }

        private void Remove(IScriptAction action)
        {
            lock (s_Lock)
            {
                m_ScriptActions.Remove(action);
            }
        }

        // Synchronize the copy of this script that has been cloned with the original copy, and remove all the statements
        // currently in the script. Insert all the script actions in the cloned copy of the script with the original copy.
        // If we synchronized correctly, the original copy of the script will end up with the new sequence of steps in
        // the script.
        internal bool Synchronize(ScriptSetupContext context)
        {
            var error = false;
            var script = (IScript)this;
            var clonedScript = context.GetClone(this);
            // Without a clone the edit left the script untouched. The statements are kept and the
            // method reports success.
            if (clonedScript == null)
            {
                return !error;
            }

            lock (s_Lock)
            {
                // Remove all the current statements in the script
                var statements1 = script.Statements;
                foreach (var action in statements1)
                {
                    Remove(action);
                }

                // Insert the new statements in the script
                var statements2 = clonedScript.Statements;
                foreach (var item in statements2)
                {
                    var action = item;
                    if (item is Script)
                    {
                        // Nested scripts are mapped back to their originals, so the stored script
                        // refers to the shared instance and not to the editing copy.
                        action = context.GetOriginal(item as IScript);

                        var callStack = new List<IScript>();
                        var found = new List<IScript>();

                        // Adding a script that already uses this one would create a cycle. That
                        // action is left out and reported, the rest are still inserted, and the
                        // method returns false.
                        if (ScriptManager.IsUsing((Script)action, script, callStack, found))
                        {
                            // detected a circular operation. Report an error and don't insert the action.
                            string items = GetCallStack(callStack, script);
                            var message = string.Format(Resources.IDS_CIRCULAR_MESSAGE,
                                                        ((IScript)action).Name,
                                                        script.Name,
                                                        System.Environment.NewLine,
                                                        items);

                            PerceptionMessageBox.Show(null,
                                message,
                                Application.ProductName,
                                PerceptionMessageBoxButtons.CancelAbortRetryIgnore,
                                PerceptionMessageBoxIcon.Warning,
                                MessageBoxDefaultButton.Button1);

                            error = true;
                        }
                        else
                        {
                            // Replace the dirty copy by a good one if it is old,
                            // otherwise keeps the new one
                            if (action == item)
                            {
                                UserKeyManager.Instance.ScriptManager.AddScript(action as IScript);
                            }
                            Add(action);
                        }
                    }
                    else
                    {
                        // Plain actions are copied so the original script does not share action
                        // instances with the editing copy.
                        var newaction = ScriptSetupContext.Clone(action);
                        Add(newaction);
                    }
                }
            }
            // The change notification fires once, after the lock is released, so handlers do not
            // run while every script is locked.
            FireStatementsChanged();

            return !error;
        }

        /// <summary>
        /// For current script "A" and a call stack of B then C, the result is "A --&gt; B --&gt;
        /// C". Null entries are skipped, and a null argument gives an empty string.
        /// </summary>
        private static string GetCallStack(List<IScript> callStack, IScript currentScript)
        {
            string txt = string.Empty;
            if (callStack == null)
            {
                return txt;
            }
            if (currentScript == null)
            {
                return txt;
            }
            txt += currentScript.Name;
            foreach (var item in callStack)
            {
                if (item != null)
                {
                    txt += " --> ";
                    txt += item.Name;
                }
            }
            return txt;
        }
        internal static void MakeUnique(Script script)
        {
            if (script == null)
            {
                return;
            }
            // The new identifier makes IsSame and Equals stop matching the script this one was
            // copied from.
            script.m_Identifier = Guid.NewGuid();
        }

        internal void Loaded(Script loadedScript, ScriptSetupContext context)
        {
            if (loadedScript == null)
            {
                return;
            }
            // The name is applied before the statements, so the name notification fires first.
            Name = loadedScript.Name;
            Synchronize(context);
        }

        private List<IScriptAction> DetachScriptActions()
        {
            // The list is swapped out, so after disposal the script holds an empty list instead of
            // disposed actions.
            var scriptActions = m_ScriptActions;
            m_ScriptActions = new List<IScriptAction>();
            return scriptActions;
        }
        #endregion

        #region Properties

        private string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                // When the name is unchanged, including null to null, no notification is raised.
                if (string.Compare(m_Name, value) == 0)
                {
                    return;
                }
                m_Name = value;
                FireNameChanged();
            }
        }
        #endregion

        #region IScriptActionInfo Members

        Image IScriptActionInfo.Image => Properties.Resources.userkey_macro_icon_32x32;

        string IScriptActionInfo.Text => Name;

        string IScriptActionInfo.HelpText => string.Format(Resources.IDS_RUN_MACRO_FORMAT, Name);

        string IScriptActionInfo.Category => Resources.IDS_RUNEXISTINGSCRIPTCTION_CATEGORY;

        #endregion

        #region IDisposable Members
        void IDisposable.Dispose() { DisposeScripts(); }
        private void DisposeScripts()
        {
            var list = DetachScriptActions();
            if (list == null)
            {
                return;
            }
            foreach (IScriptAction item in list)
            {
                // Actions listed in AvailableActions belong to the manager and are shared, so only
                // the actions this script owns are disposed.
                if (!UserKeyManager.Instance.ScriptManager.AvailableActions.Contains(item))
                {
                    DisposeObject(item);
                }
            }
        }

        private void DisposeObject(Object item)
        {
            IDisposable disposableItem = item as IDisposable;
            if (disposableItem != null)
            {
                disposableItem.Dispose();
            }
        }
        #endregion

        //
        // Returns true if the action list change is successfull.
        // No partial operation.
        internal bool ActionListChanged(List<IScriptAction> scriptActions)
        {
            var circular = false;
            var script = (IScript)this;
            lock (s_Lock)
            {
                // Remove all the current statements in the script
                var actions = script.Statements;
                foreach (var action in actions)
                {
                    Remove(action);
                }

                // Each circular entry is reported by IsCircular and left out, and the other
                // entries are added. Add drops null entries without error.
                foreach (var item in scriptActions)
                {
                    var action = item;
                    if (!IsCircular(action))
                    {
                        Add(action);
                    }
                    else
                    {
                        // error reported in IsCircular
                        circular = true;
                    }
                }
            }
            FireStatementsChanged();

            return !circular;
        }

        // Validates if the script is already using a script 
        // to be added, returns true if there is a circular reference 
        // among scripts
        private bool IsCircular(IScriptAction scriptToAdd)
        {
            var script = (IScript)this;
            // Only Script instances can refer back to this script, so other actions can never be
            // circular.
            if (scriptToAdd is Script)
            {
                var callStack = new List<IScript>();
                var found = new List<IScript>();
                if (ScriptManager.IsUsing(scriptToAdd as Script, script, callStack, found))
                {
                    string lst = GetCallStack(callStack, script);
                    var mgs = string.Format(Resources.IDS_CIRCULAR_MESSAGE,
                                            ((IScript)scriptToAdd).Name,
                                            script.Name,
                                            System.Environment.NewLine,
                                            lst);

                    PerceptionMessageBox.Show(null,
                        mgs,
                        Application.ProductName,
                        PerceptionMessageBoxButtons.CancelAbortRetryIgnore,
                        PerceptionMessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);

                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            return Name;
        }

        public bool IsSame(IScript other)
        {
            var otherscript = other as Script;
            // Identity comes from the identifier, not the reference. A reloaded or cloned script
            // with the same identifier counts as the same script.
            return otherscript != null && m_Identifier == otherscript.m_Identifier;
        }

        public override bool Equals(object obj)
        {
            return IsSame(obj as IScript);
        }

        public override int GetHashCode()
        {
            return m_Identifier.GetHashCode();
        }
        #endregion
    }
}
