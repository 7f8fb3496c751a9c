/*
 * Answers information requests for the sheet with the resource description, a list holding 2 and
 * 4, or a fixed base restriction value; any other item yields a plain object.
 */
using System;
using System.Collections.Generic;
using Perception;

namespace Perception.Sheets.Diagnostics.Status
{
    public class SheetControlInfoRetriever : ISheetInfoRetriever
    {
		#region ISheetInfoRetriever Members

        public System.Type GetInformation(InformationItem item, out object Information)
        {
            switch (item)
            {
                case InformationItem.Description:
					Information = Properties.Resources.IDS_SHEET_DESCRIPTION;
					break;

				case InformationItem.SupportedRecorders:
					List<Int64> recorders = new List<Int64>();
						recorders.Add( 2L );
						recorders.Add( 4L );
					Information = recorders;
					break;

                case InformationItem.BaseRestrictions:
                    Information = (Perception.RestrictionBase) 720896;
                    break;

                default:
                    Information = new object();
                    break;
            }

            // The type returned is that of the stored object, e.g. List<long> for
            // SupportedRecorders and Object for an unhandled item.
            return Information.GetType();
        }
		#endregion
    }
}
