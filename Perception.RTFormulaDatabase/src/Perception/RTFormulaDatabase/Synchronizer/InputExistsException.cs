/*
 * Exception type with a parameterless constructor and one taking a message, both passed straight
 * to Exception.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    public class InputExistsException : Exception
    {
        public InputExistsException()
            : base()
        {
        }

        public InputExistsException(string text)
            : base(text)
        {
        }
    }
}
