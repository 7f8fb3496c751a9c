/*
 * Answers the sheet manager's information queries for the formula sheet: a description text for
 * the description item, a plain object for any other.
 */
using System;

namespace Perception.Sheets
{
    /// <summary>Tells the sheet manager about the formula sheet.</summary>
    public class FormulaSheetInfoRetriever : ISheetInfoRetriever
    {
        public Type GetInformation(InformationItem item, out object Information)
        {
            switch (item)
            {
                case InformationItem.InformationItemDescription:
                    Information = "Formula database: formulas computed from the data pool";
                    break;
                default:
                    Information = new object();
                    break;
            }
            // The type is string for the description and object otherwise.
            return Information.GetType();
        }
    }
}
