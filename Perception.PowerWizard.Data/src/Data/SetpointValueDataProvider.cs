/*
 * Data provider for a setpoint value, holding its name and units and taking its ID and group name
 * from the dot-separated parts of that name.
 */
#region Using directives

using System;

using Perception.PowerWizard.Interfaces;
using Perception.Core.Diagnostics;

#endregion

namespace Perception.PowerWizard.Data
{
    public class SetpointValueDataProvider : EmptyDataProvider
    {
        #region Construction, disposal

        public SetpointValueDataProvider()
            : base()
        {
        }

        public SetpointValueDataProvider(string name, string units)
        {
            OrgID = name;
            Name = name;
            Units = units;

            string[] names = Name?.Split('.');
	        // Split always returns at least one part, so only a null name skips GetID and leaves
	        // OrgID equal to the name; otherwise CreateProperties gets the ID from GetID.
	        if (names is not null && names.Length != 0)
	        {
                string groupName;
                OrgID = ActiveRecordingDataSourceDataProvider.GetID(names, 0, out groupName);
                ((IPWDataProvider)this).GroupName = groupName;
            }

            CreateProperties(OrgID);
        }

        #endregion
    }
}
