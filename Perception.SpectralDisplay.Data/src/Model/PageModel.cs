/*
 * Defines bit masks that name which parts of a page, pane or layout changed, so one integer-backed
 * value can carry several changes at once. Grouped entries are the OR of their sub-bits, which
 * lets a caller test a whole area with one mask or test a single property with its own bit.
 */
using System;

namespace Perception.SpectralDisplay.Data.Model
{
    #region Internal enum PageModel types
    [Flags]
    internal enum PageChangeMask
    {
        None = 0x00000000,
        /// <summary>
        /// YAnno is Show|Width|CursorMode (1|2|4 = 7), so ANDing a change value with it detects any
        /// y-annotation change; the other grouped entries follow the same pattern.
        /// </summary>
        YAnno = 0x00000007,
        YAnno_Show = 0x00000001,
        YAnno_Width = 0x00000002,
        YAnno_CursorMode = 0x00000004,
        XAnno = 0x00000038,
        XAnno_Show = 0x00000008,
        XAnno_Height = 0x00000010,
        XAnno_Mode = 0x00000020,
        Event = 0x000000C0,
        Event_Show = 0x00000040,
        Event_Height = 0x00000080,
        Separator = 0x00000300,
        Separator_Show = 0x00000100,
        Separator_Height = 0x00000200,
        Color = 0x00000C00,
        Color_Foreground = 0x00000400,
        Color_Background = 0x00000800,
        Font = 0x00003000,
        Font_Facename = 0x00001000,
        Font_PointSize = 0x00002000,
        Name = 0x00004000,
        Local = 0x00008000,
        Color_PaneSeparator = 0x00010000,
        EventTrace_Height = 0x00020000,
        Marker = 0x00040000
    }

    internal enum PaneChangeMask
    {
        /// <summary>
        /// Grid is 0x1F, the OR of the five Grid bits below. Grid_Color (0x200) lies outside it, so
        /// testing against Grid alone does not catch a change that only affects the grid color.
        /// </summary>
        Grid = 0x0000001F,
        Grid_Show = 0x00000001,
        Grid_Mode = 0x00000002,
        Grid_Width = 0x00000004,
        Grid_Height = 0x00000008,
        Grid_Fixed = 0x00000010,
        Height = 0x00000020,
        Position = 0x00000040,
        Name = 0x00000080,
        Local = 0x00000100,
        Grid_Color = 0x00000200
    }

    [Flags]
    internal enum LayoutChangeMask
    {
        /// <summary>
        /// Every layout value is a single bit and none are grouped, so a combined change has to be
        /// built by ORing the individual bits.
        /// </summary>
        None = 0x00000000,
        ZoomMode = 0x00000001,
        DisplayTime = 0x00000002,
        DisplayPreference = 0x00000004,
        MaxOverlaysPerPage = 0x00000008,
        MaxStacksPerPage = 0x00000010,
        Name = 0x00000020,
        AcquisitionState = 0x00000040,
        Layout = 0x00000080,
        SweepID = 0x00000100,
        SweepCount = 0x00000200,
        ReviewMode = 0x00000400,
        AcquisitionViewMode = 0x00000800,
        OverrangeClipping = 0x00001000,
        TimeMode = 0x00002000,
        FetchDataSynchronous = 0x00004000,
        VerticalCursorSize = 0x00008000
    }


    #endregion
}
