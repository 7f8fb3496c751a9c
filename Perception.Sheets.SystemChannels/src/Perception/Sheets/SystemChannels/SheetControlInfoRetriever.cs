/*
 * Answers the host's information queries about the sheet by item kind. The answer goes into the
 * out parameter, and that object's runtime type is returned so the caller knows how to cast it.
 */
using System;
using System.Collections.Generic;
using Perception;

namespace Perception.Sheets.SystemChannels
{
    public class SheetControlInfoRetriever : ISheetInfoRetriever
    {
        public Type GetInformation(InformationItem item, out object Information)
        {
            switch (item)
            {
                case InformationItem.InformationItemDescription:
                    Information = Properties.Resources.IDS_SHEET_DESCRIPTION;
                    break;
                case InformationItem.InformationItemLockedInHelpSubsystems:
                {
                    // Flag values are widened to Int64 and stored in a List, so the returned type
                    // is List<Int64>.
                    List<Int64> subsystemsList = new List<Int64>();
                    subsystemsList.Add((Int64)SubsystemFlags.ADMINISTRATION); // "How-to" subsystem
                    subsystemsList.Add((Int64)SubsystemFlags.READ);  // "MEASUREMENT/READ OUTPUT data" subsystems

                    Information = subsystemsList;
                    break;
                }
                default:
                    // Any other item still gets a non-null placeholder, which keeps the GetType
                    // call below from seeing null.
                    Information = new object();
                    break;
            }
            return Information.GetType();
        }
    }
}
