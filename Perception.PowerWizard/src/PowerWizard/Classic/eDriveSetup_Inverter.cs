using System;

namespace Perception.PowerWizard.Classic
{
    /// <summary>
    /// The inverter stage of a classic eDrive setup.
    /// </summary>
    [Serializable]
    public class eDriveSetup_Inverter
    {
    }
}
