/*
 * Answers the sheet's information query with the description string for Description and a plain
 * object for any other item, and returns the runtime type of whichever it set.
 */
using System;
using Perception.Sheets.Sensors.Properties;

namespace Perception.Sheets.Sensors
{
    /// <summary>Tells the description of the Sensors sheet.</summary>
    public class SensorsSheetInfoRetriever : ISheetInfoRetriever
    {
        public Type GetInformation(InformationItem item, out object Information)
        {
            switch (item)
            {
                case InformationItem.Description:
                    Information = Resources.IDS_SHEET_DESCRIPTION;
                    break;
                default:
                    // Any other item gets a bare object, so the type returned is System.Object.
                    Information = new object();
                    break;
            }
            return Information.GetType();
        }
    }
}
