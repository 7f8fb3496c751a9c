/*
 * Supplies a sheet's display name and icon from project resources, plus a fixed preferred index
 * and manual-creation mode, all as constants through Perception.ISheetInformationProvider.
 */
using Perception.Sheets.TALNOREN.Formulas.Properties;

namespace Perception.Sheets.TALNOREN.Formulas { 
  public class SheetControlInfoProvider : Perception.ISheetInformationProvider {
    public string Name { get { return Resources.IDS_USERNAME; } }
    public System.Drawing.Icon Icon { get { return Resources.SheetIcon; } }

    /// <summary>
    /// Constant -1, not computed from any state.
    /// </summary>
    public int PreferredSheetIndex { get { return -1; } }
    public ManuallyCreateType ManuallyCreatable {
      get { return ManuallyCreateType.CreateWithOtherSheetsInATG; }
    }

    public SheetControlInfoProvider() { }
  }
}
