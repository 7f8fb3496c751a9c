// Stand-in for the DevExpress.XtraBars enumerations BarItemVisibility, BarDockStyle, BarCanDockStyle
// (DevExpress.XtraBars library).
using System;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility
    {
        Always = 0,
        Never = 1,
        OnlyInCustomizing = 2,
        OnlyInRuntime = 3,
    }

    public enum BarDockStyle
    {
        None = 0,
        Left = 1,
        Top = 2,
        Right = 3,
        Bottom = 4,
        Standalone = 5,
    }

    [Flags]
    public enum BarCanDockStyle
    {
        Floating = 1,
        Left = 2,
        Top = 4,
        Right = 8,
        Bottom = 16,
        Standalone = 32,
        All = 63,
    }
}
