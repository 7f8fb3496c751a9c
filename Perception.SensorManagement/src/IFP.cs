using System;
using System.Globalization;

namespace Perception.SensorManagement
{
    /// <summary>
    ///  namespace internal static class to manage the NumberFormatInfo Object
    /// </summary>
    internal static class IFP
    {
        /// <summary>
        /// Built with useUserOverride false, so the user's regional settings cannot change it.
        /// Numbers therefore always use '.' as the decimal separator; for example, 1.5 is written
        /// as "1.5", never "1,5".
        /// </summary>
        public static NumberFormatInfo Point = new CultureInfo("en-US", false).NumberFormat;
    }
}
