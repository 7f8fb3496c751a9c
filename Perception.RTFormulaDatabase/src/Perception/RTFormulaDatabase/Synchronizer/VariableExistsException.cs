using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// A variable that already exists is created again. The message is the name.
    /// </summary>
    public class VariableExistsException : Exception
    {
        public VariableExistsException(string name)
            : base(name)
        {
        }
    }
}
