using System.Drawing;
using Perception.Sheets.Sensors.Properties;

namespace Perception.Sheets.Sensors
{
    /// <summary>The name and icon of the Sensors sheet; the user may create it and name it.</summary>
    public class SensorsSheetInfoProvider : ISheetInformationProvider
    {
        public string Name
        {
            get { return Resources.IDS_SHEETNAME; }
        }

        public Icon Icon
        {
            get { return Resources.SheetSensors; }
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
