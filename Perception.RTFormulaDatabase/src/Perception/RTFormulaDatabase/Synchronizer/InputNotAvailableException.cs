using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// An input asked for is not available. The message is the name.
    /// </summary>
    public class InputNotAvailableException : Exception
    {
        public InputNotAvailableException(string name)
            : base(name)
        {
        }
    }
}
