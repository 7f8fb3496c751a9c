using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// An output of a block in the variable store, addressed by block name and variable name. Update hands the
    /// current contents to its readers.
    /// </summary>
    public abstract class OutputVariableBase : IDisposable
    {
        protected OutputVariableBase(string blockName, string name)
        {
            BlockName = blockName;
            Name = name;
        }

        public string BlockName { get; private set; }
        public string Name { get; private set; }
        public string YUnit { get; set; }
        public abstract Type ValueType { get; }

        public event EventHandler Updated;

        public abstract void Clear();

        public void Update()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Drops the readers; the variable has left its store.</summary>
        public void Dispose()
        {
            Updated = null;
        }
    }
}
