using System.Drawing;

namespace Perception.Sheets
{
    /// <summary>The name of the formula sheet; the user may create it from Manage sheets.</summary>
    public class FormulaSheetInfoProvider : ISheetInformationProvider
    {
        public string Name
        {
            get { return "Formulas"; }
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
            get { return ManuallyCreateType.Creatable; }
        }
    }
}
