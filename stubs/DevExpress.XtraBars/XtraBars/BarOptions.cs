// Stand-in for DevExpress.XtraBars.BarOptions (DevExpress.XtraBars library): a bar's options.
namespace DevExpress.XtraBars
{
    public class BarOptions
    {
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
    }
}
