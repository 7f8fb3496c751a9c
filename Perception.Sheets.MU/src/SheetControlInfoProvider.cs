/*
 * Supplies the host with the sheet's title, icon, preferred index and creation mode through
 * ISheetInformationProvider. Every value is fixed except the title, which comes from
 * MUVersionInfo.
 */
using System.Drawing;
using Perception;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    public class SheetControlInfoProvider : ISheetInformationProvider
    {
        #region ISheetInformationProvider Members
        public string Name
        {
            get { return MUVersionInfo.Instance.VersionAsTitle; }
        }

        public Icon Icon
        {
            get { return Resources.SheetIcon; }
        }

        public int PreferredSheetIndex
        {
            get { return -1; }
        }

        public ManuallyCreateType ManuallyCreatable
        {
            get { return ManuallyCreateType.Allow_AssignName; }
        }
        #endregion
    }
}
