using System;

namespace Perception
{
    /// <summary>What a command line argument is: a parameter (starts with a parameter character) or an existing file.</summary>
    [Flags]
    public enum ParameterType
    {
        None = 0,
        Parameter = 1,
        FileName = 2,
    }
}
