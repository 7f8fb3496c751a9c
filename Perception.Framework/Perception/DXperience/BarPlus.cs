using DevExpress.XtraBars;

namespace Perception.DXperience
{
    /// <summary>A bar of a workbook; its id tells which of the workbook's bars it is.</summary>
    public class BarPlus : Bar
    {
        /// <summary>The id of a bar of the given type, the same for every workbook.</summary>
        public static int GetUniqueId(DXperience dxperience, ToolBarType type)
        {
            return (int)type;
        }
    }
}
