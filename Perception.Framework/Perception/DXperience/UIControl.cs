using System.Windows.Forms;

namespace Perception.DXperience
{
    /// <summary>Whether a common command may run now.</summary>
    public static class UIControl
    {
        /// <summary>A common command runs on the active sheet of the workbook, which must offer the common commands.</summary>
        public static bool CanExecuteCommonOption(DXperience dxperience, CommonOption option)
        {
            Form form = dxperience == null ? null : dxperience.Form;
            if (form == null)
                return false;
            return Misc.GetContainedSheet(form.ActiveMdiChild) is ICommon;
        }
    }
}
