using System;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// A class which can be used to set the readout guid for the ReadoutProvider_Tolerance ReadoutProvider
    /// </summary>
    public static class ToleranceGuid
    {
        /// <summary>
        /// Fixed keys that identify the tolerance readout items. Changing them breaks lookups that
        /// use these keys.
        /// </summary>
        public static Guid Upper = Guid.Parse("{5149EDBF-36FB-4C56-BB3E-E12101C94E34}");
        public static Guid Lower = Guid.Parse("{C5A188C4-06F5-4488-9F7A-121C0AF50FDE}");
    }
}
