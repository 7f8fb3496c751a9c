using System;

namespace Perception
{
    /// <summary>The application areas a sheet belongs to; a restricted installation hides sheets outside its areas.</summary>
    [Flags]
    public enum RestrictionBase
    {
        None = 0,
        Energy = 1,
        FE = 2,
        Metals = 4,
    }
}
