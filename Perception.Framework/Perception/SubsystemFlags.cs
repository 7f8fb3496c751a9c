using System;

namespace Perception
{
    /// <summary>The help subsystems a sheet is locked in (InformationItem.InformationItemLockedInHelpSubsystems).</summary>
    [Flags]
    public enum SubsystemFlags : long
    {
        ADMINISTRATION = 0x1,
        READ = 0x2,
    }
}
