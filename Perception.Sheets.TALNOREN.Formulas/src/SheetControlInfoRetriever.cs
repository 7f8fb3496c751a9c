using Perception.Sheets.TALNOREN.Formulas.Properties;

namespace Perception.Sheets.TALNOREN.Formulas { 

  public class SheetControlInfoRetriever : Perception.ISheetInfoRetriever {
    public System.Type GetInformation(Perception.InformationItem item, out object Information) {
      switch (item) {
        case Perception.InformationItem._Description: //The description to display for the sheet
          Information = Resources.IDS_SHEET_DESCRIPTION;
          break;
        case Perception.InformationItem.UserKeys: // Any userkeys that this sheet uses
          // A new list is built on each call, holding the single licence key the sheet needs.
          System.Collections.Generic.List<long> keys = new System.Collections.Generic.List<long>();
          keys.Add(2568);
          Information = keys;
          break;
        case Perception.InformationItem.Restrictions: //The restricitons that this sheet uses
          Information = Perception.RestrictionBase.Energy | Perception.RestrictionBase.FE | Perception.RestrictionBase.Metals;
          break;
        // Unhandled items get a plain object rather than null, so the GetType call below cannot
        // fail.
        default: // default empty object for all other items
          Information = new object();
          break;
      }
      // The returned type always matches Information, because every branch assigns it before this
      // line.
      return Information.GetType();
    }
  }
}
