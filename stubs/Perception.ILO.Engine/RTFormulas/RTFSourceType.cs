// Stand-in for the acquisition engine's COM type library: the kinds of sources a real-time formula can read.
using System;

namespace Perception.Interfaces.RTFormulas
{
    [Flags]
    public enum RTFSourceType
    {
        NONE = 0,
        RECORDER = 1,
        FUNCTION = 2,
        All = RECORDER | FUNCTION,
    }
}
