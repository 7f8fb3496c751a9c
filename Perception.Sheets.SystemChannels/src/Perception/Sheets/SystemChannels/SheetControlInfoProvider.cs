/*
 * Supplies the fixed data a host reads about the system channel sheet: a display name and icon
 * from the project resources, a constant preferred index and a combined creation flag value.
 */
using System.Drawing;
using System.Windows.Forms;
using Perception;
using Perception.Sheets.SystemChannels.Properties;

namespace Perception.Sheets.SystemChannels
{
   public class SheetControlInfoProvider : ISheetInformationProvider
   {      
      public string Name
      {
         get { return Resources.IDS_USERNAME; }
      }

      public Icon Icon
      {
         get
         {
            return Resources.SheetIcon;
         }
      }

      public int PreferredSheetIndex
      {
         get { return -1; }
      }

      public ManuallyCreateType ManuallyCreatable
      {
         // Two enum members are combined with bitwise OR, so callers must test individual bits
         // rather than compare for equality.
         get { return ManuallyCreateType.MustNotCreate | ManuallyCreateType.CreateForStandardMeasurement; }
      }
   }
}
