/*
 * Answers the host's information requests with the description resource for Description and a bare
 * object for anything else. It returns the runtime type of that answer, which is Object for every
 * item but Description.
 */
using System;
using Perception;
using Perception.Sheets.MU.Properties;

namespace Perception.Sheets.MU
{
    public class SheetControlInfoRetriever : ISheetInfoRetriever
    {
        #region ISheetInfoRetriever Members

        public Type GetInformation(InformationItem item, out object Information)
        {
            switch (item)
            {
                case InformationItem.Description:
                    Information = Resources.IDS_SHEET_DESCRIPTION;
                    break;
                default:
                    Information = new object();
                    break;
            }
            return Information.GetType();
        }
        #endregion
    }
}
