using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>A variable is asked for as another type than it holds.</summary>
    public class VariableTypeMismatchException : Exception
    {
        public VariableTypeMismatchException(string name, Type expected, Type actual)
            : base(string.Format("{0}: {1} expected, {2} held", name, expected, actual))
        {
        }
    }
}
