/*
 * Lets the script manager dialog edit a copy of the scripts and then keep or drop the edits. The
 * context is built on the original ScriptManager, and CreateWorkingCopy fills a second
 * ScriptManager, with the plain actions shared and the scripts copied through Clone. AddScript and
 * RemoveScript only work after CreateWorkingCopy, because they call the copy without a null check.
 * ApplyWorkingCopy matches copies to originals with IsSame and writes them back. CancelWorkingCopy
 * and ApplyWorkingCopy both rebuild the copy, and DestroyWorkingCopy drops it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Perception.Interfaces;
using Perception.UserKeys.Scripts;

namespace Perception.UserKeys
{
    /// <summary>
    /// The script manager dialog's working copy: a second ScriptManager whose scripts are copies of the original
    /// ones; Apply writes the copies back into the originals, Cancel drops them.
    /// </summary>
    public class ScriptSetupContext
    {
        /// <summary>
        /// Maps each original script to its working copy; CreateWorkingCopy fills it and GetClone
        /// reads it.
        /// </summary>
        private readonly Dictionary<Script, Script> _clones = new Dictionary<Script, Script>();

        public ScriptSetupContext(ScriptManager original)
        {
            ScriptManagerOriginal = original;
        }

        public ScriptManager ScriptManagerOriginal { get; private set; }
        public ScriptManager ScriptManagerCloned { get; private set; }

        /// <summary>
        /// A copy of an action through its own serialization (GetObjectData and the serialization constructor); the
        /// statements of a script are copied too, nested scripts stay shared. An action that is not serializable is
        /// itself.
        /// </summary>
        public static IScriptAction Clone(IScriptAction action)
        {
            // An action that has no serialization of its own cannot be copied this way, so the
            // same instance is shared.
            var serializable = action as ISerializable;
            if (serializable == null)
                return action;
            var context = new StreamingContext(StreamingContextStates.Clone);
            var info = new SerializationInfo(action.GetType(), new FormatterConverter());
            serializable.GetObjectData(info, context);
            // A second SerializationInfo is built because AddValue throws on a name that is
            // already present, so entries cannot be replaced in place.
            var copy = new SerializationInfo(action.GetType(), new FormatterConverter());
            foreach (SerializationEntry entry in info)
            {
                var statements = entry.Value as List<IScriptAction>;
                // A List<IScriptAction> value is rebuilt item by item: nested scripts are kept,
                // and any other action is cloned recursively. For example [A, S] becomes [copy of
                // A, S]. Every other value is passed on as it is.
                copy.AddValue(entry.Name, statements == null ? entry.Value : statements.Select(a => a is IScript ? a : Clone(a)).ToList(), entry.ObjectType);
            }
            // The serialization constructor may be non-public, so both visibilities are searched.
            ConstructorInfo constructor = action.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
            return constructor == null ? action : (IScriptAction)constructor.Invoke(new object[] { copy, context });
        }

        public void CreateWorkingCopy()
        {
            _clones.Clear();
            ScriptManagerCloned = new ScriptManager();
            // Non-script actions go into the copy unchanged, and only scripts get a clone recorded
            // in _clones.
            foreach (IScriptAction action in ScriptManagerOriginal.AvailableActions)
            {
                var script = action as Script;
                if (script == null)
                {
                    ScriptManagerCloned.RegisterAction(action);
                    continue;
                }
                var clone = (Script)Clone(script);
                _clones[script] = clone;
                ScriptManagerCloned.AddScript(clone);
            }
        }

        public void ApplyWorkingCopy()
        {
            if (ScriptManagerCloned == null)
                return;
            List<Script> clones = ScriptManagerCloned.AvailableActions.OfType<Script>().ToList();
            // Originals are matched to copies with IsSame rather than by reference, because the
            // copies are different objects. An original with no copy was deleted in the dialog,
            // and one with a copy takes over the copy's contents through Loaded.
            foreach (Script original in ScriptManagerOriginal.AvailableActions.OfType<Script>().ToList())
            {
                Script clone = clones.FirstOrDefault(c => c.IsSame(original));
                if (clone == null)
                    ScriptManagerOriginal.RemoveScript(original);
                else
                {
                    _clones[original] = clone;
                    original.Loaded(clone, this);
                }
            }
            // A copy with no original is a script made in the dialog, so the copy itself becomes
            // the new original.
            foreach (Script clone in clones)
                if (!ScriptManagerOriginal.AvailableActions.OfType<Script>().Any(o => o.IsSame(clone)))
                    ScriptManagerOriginal.AddScript(clone);
            // The working copy is rebuilt so that later edits start from the applied state.
            CreateWorkingCopy();
        }

        public void CancelWorkingCopy()
        {
            // Drops the edits by recopying the originals.
            CreateWorkingCopy();
        }

        public void DestroyWorkingCopy()
        {
            _clones.Clear();
            ScriptManagerCloned = null;
        }

        public void AddScript(IScript script)
        {
            ScriptManagerCloned.AddScript(script);
        }

        public void RemoveScript(IScript script)
        {
            ScriptManagerCloned.RemoveScript(script);
        }

        public ReadOnlyCollection<IScriptAction> GetAvailableActions()
        {
            // Before a working copy exists, the originals are offered.
            return (ScriptManagerCloned ?? ScriptManagerOriginal).AvailableActions;
        }

        internal IScript GetClone(Script original)
        {
            Script clone;
            return _clones.TryGetValue(original, out clone) ? clone : null;
        }

        /// <summary>The original script a working copy stands for; a new script is its own original.</summary>
        internal IScriptAction GetOriginal(IScript script)
        {
            // The match uses IsSame, and a script with no original, such as a new one, stands for
            // itself.
            Script original = ScriptManagerOriginal.AvailableActions.OfType<Script>().FirstOrDefault(o => o.IsSame(script));
            return (IScriptAction)original ?? (IScriptAction)script;
        }
    }
}
