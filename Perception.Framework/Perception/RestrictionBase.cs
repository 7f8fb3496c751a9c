using System;

namespace Perception
{
    /// <summary>
    /// The product lines (restriction bases) a sheet belongs to (InformationItem.BaseRestrictions), as flags. The
    /// diagnostics and probe status sheets name the same three: 0x10000 | 0x20000 | 0x80000 = 720896.
    /// </summary>
    [Flags]
    public enum RestrictionBase
    {
        None = 0,
        RAILPROTECTHAND = 0x10000,
        RAILPROTECTEYE = 0x20000,
        RAILPROTECTFOOT = 0x80000,
        Energy = 1,
        FE = 2,
        Metals = 4,
    }
}
