// Stand-in for DevExpress.XtraTab.TabButtons (DevExpress.XtraEditors library): the buttons of a tab header.
using System;

namespace DevExpress.XtraTab
{
    [Flags]
    public enum TabButtons
    {
        None = 0,
        Prev = 1,
        Next = 2,
        Close = 4,
        Default = 8,
    }
}
