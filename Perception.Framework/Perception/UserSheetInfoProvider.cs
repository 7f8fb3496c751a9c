using System.Drawing;

namespace Perception
{
    /// <summary>The name of the user sheet; the user may create it and name it.</summary>
    public class UserSheetInfoProvider : ISheetInformationProvider
    {
        public string Name
        {
            get { return "Sheet"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public int PreferredSheetIndex
        {
            get { return -1; }
        }

        public ManuallyCreateType ManuallyCreatable
        {
            get { return ManuallyCreateType.Allow_AssignName; }
        }
    }
}
