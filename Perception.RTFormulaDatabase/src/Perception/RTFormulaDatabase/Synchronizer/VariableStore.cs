/*
 * Keeps a registry of output variables keyed by "block.variable" and drives their update and clear
 * cycles under one static lock that every store instance shares. A variable is created once per
 * key, looked up with a type check, listed per block, and removed and disposed through the store.
 * Get returns a VariableStoreVariables snapshot of key/name pairs that callers can pass back to
 * UpdateOutputs or ClearOutputs to touch only those variables. Disposing the store explicitly
 * disposes the variables it still holds.
 */
using System;
using System.Collections.Generic;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class VariableStore : IVariableStore, IDisposable
    {
        public VariableStore() { }

        ~VariableStore()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit Dispose path touches the variables, because during finalization the
        /// referenced objects may already have been finalized; the finalizer call therefore
        /// releases nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (OutputVariableBase variable in m_Variables.Values)
                {
                    variable.Dispose();
                }
            }
        }

        private Dictionary<string, OutputVariableBase> m_Variables = new Dictionary<string, OutputVariableBase>();
        /// <summary>
        /// Static, so all VariableStore instances serialize on the same object; it is internal, so
        /// other code in the assembly can take the same lock.
        /// </summary>
        internal static object VariableLockObject = new object();

        /// <summary>
        /// Block "Pump" and variable "Speed" give the key "Pump.Speed", which every lookup in this
        /// class uses.
        /// </summary>
        public string GetInternalName(string blockName, string variableName)
        {
            return string.Format("{0}.{1}", blockName, variableName);
        }

        public NumericalOutputVariable CreateNumericalVariable(string blockName, string variableName)
        {
            lock (VariableLockObject)
            {
                string id = GetInternalName(blockName, variableName);
                // A duplicate key throws rather than replacing the variable that is already
                // registered.
                if (m_Variables.ContainsKey(id))
                    throw new VariableExistsException(id);
                NumericalOutputVariable var = new NumericalOutputVariable(blockName, variableName);
                m_Variables[id] = var;
                return var;
            }
        }

        public NumericalOutputVariable GetNumericalVariable(string blockName, string variableName)
        {
            lock (VariableLockObject)
            {
                string id = GetInternalName(blockName, variableName);
                // A missing key and a stored null both report InputNotAvailableException; only an
                // entry of another variable type reports a type mismatch, with double given as the
                // expected type.
                if (!m_Variables.ContainsKey(id))
                    throw new InputNotAvailableException(id);
                var var = m_Variables[id];
                if (var == null)
                    throw new InputNotAvailableException(id);
                var number = var as NumericalOutputVariable;
                if (number == null)
                    throw new VariableTypeMismatchException(id, typeof(double), var.ValueType);
                return number;
            }
        }

        public void Remove(OutputVariableBase variable)
        {
            lock (VariableLockObject)
            {
                string key = string.Empty;
                // Searches by reference equality over all entries; if the variable is not stored,
                // key stays empty and nothing is removed or disposed.
                foreach (var kvp in m_Variables)
                {
                    if (kvp.Value == variable)
                        key = kvp.Key;
                }
                if (!string.IsNullOrEmpty(key))
                {
                    m_Variables.Remove(key);
                    // The variable is disposed only after it has been found and removed, so an
                    // instance that the store does not hold is left untouched.
                    variable.Dispose();
                }
            }
        }

        /// <summary>
        /// The snapshot is filled under the lock but returned as a separate object, so the caller
        /// can enumerate it without holding the lock; block names are matched with a
        /// case-sensitive, culture-sensitive comparison.
        /// </summary>
        public VariableStoreVariables Get(string blockName)
        {
            VariableStoreVariables dict = new VariableStoreVariables();
            lock (VariableLockObject)
            {
                foreach (var kvp in m_Variables)
                {
                    if (string.Compare(blockName, kvp.Value.BlockName) == 0)
                        dict.Add(kvp.Key, kvp.Value.Name);
                }
            }
            return dict;
        }

        public bool Contains(string blockName, string variableName)
        {
            lock (VariableLockObject)
            {
                return m_Variables.ContainsKey(GetInternalName(blockName, variableName));
            }
        }

        /// <summary>
        /// Uses the same block filter as Get, but returns the variable instances in a new list.
        /// </summary>
        public IEnumerable<OutputVariableBase> GetInstances(string blockName)
        {
            List<OutputVariableBase> l = new List<OutputVariableBase>();

            lock (VariableLockObject)
            {
                foreach (var kvp in m_Variables)
                {
                    if (string.Compare(blockName, kvp.Value.BlockName) == 0)
                        l.Add(kvp.Value);
                }
            }
            return l;
        }

        internal void UpdateOutputs()
        {
            lock (VariableLockObject)
            {
                foreach (var entry in m_Variables)
                    entry.Value.Update();
            }
        }

        internal void UpdateOutputs(VariableStoreVariables variables)
        {
            lock (VariableLockObject)
            {
                foreach (var variable in variables)
                {
                    // Null entries and keys removed since the snapshot was taken are skipped
                    // without error.
                    if (variable != null && m_Variables.ContainsKey(variable.InternalName))
                        m_Variables[variable.InternalName].Update();
                }
            }
        }

        internal void ClearOutputs()
        {
            lock (VariableLockObject)
            {
                foreach (var entry in m_Variables)
                {
                    entry.Value.Clear();
                    // Update follows Clear for each variable, so the cleared state goes through
                    // the same update step as a normal value.
                    entry.Value.Update();
                }
            }
        }

        internal void ClearOutputs(VariableStoreVariables variables)
        {
            lock (VariableLockObject)
            {
                foreach (var variable in variables)
                {
                    if (variable != null && m_Variables.ContainsKey(variable.InternalName))
                    {
                        m_Variables[variable.InternalName].Clear();
                        m_Variables[variable.InternalName].Update();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps internal keys to plain variable names; Add is internal, and a repeated key throws from
    /// Dictionary.Add.
    /// </summary>
    public class VariableStoreVariables: IEnumerable<VariableStoreVariables.Variable>
    {
        public class Variable
        {
            public string InternalName { get; set; }
            public string Name { get; set; }
        }

        public VariableStoreVariables() { }

        private Dictionary<string, string> m_Variables = new Dictionary<string, string>();

        internal void Add(string internalName, string name)
        {
            m_Variables.Add(internalName, name);
        }

        #region IEnumerable<Variable> Members

        /// <summary>
        /// Each enumeration yields new Variable objects, so setting their properties does not
        /// change the stored pairs.
        /// </summary>
        public IEnumerator<Variable> GetEnumerator()
        {
            foreach (var entry in m_Variables)
            {
                yield return new Variable()
                {
                    InternalName = entry.Key,
                    Name = entry.Value
                };
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic enumerator forwards to the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
