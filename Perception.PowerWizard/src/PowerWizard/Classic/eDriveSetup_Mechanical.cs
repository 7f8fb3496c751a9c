using System;

namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// The mechanical stage of a classic eDrive setup.
    /// </summary>
    [Serializable]
    public class eDriveSetup_Mechanical
    {
    }
}
