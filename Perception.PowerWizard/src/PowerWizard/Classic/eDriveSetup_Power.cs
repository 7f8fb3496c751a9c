using System;

namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// The power stage of a classic eDrive setup.
    /// </summary>
    [Serializable]
    public class eDriveSetup_Power
    {
    }
}
