using System.Globalization;
using Perception.Common;
using Perception.Components;
using TimeDisplayLib;

namespace Perception.Common.Helpers
{
    /// <summary>
    /// Finds the program's time displays by name and formats their times.
    /// </summary>
    public static class DisplayHelper
    {
        /// <summary>
        /// The time display of that name among the program's components, or null.
        /// </summary>
        public static ITimeDisplay GetDisplay(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            var component = ProgramProvider.Program?.ComponentManager?[name];
            if (component is IComComponent com)
                return com.ComInterface as ITimeDisplay;
            return component as ITimeDisplay;
        }

        /// <summary>
        /// The time as seconds with the given number of significant digits.
        /// </summary>
        public static string ConvertDisplayTimeToString(ITimeDisplay display, double timeInSeconds, int significantDigits)
        {
            return timeInSeconds.ToString("G" + significantDigits, CultureInfo.CurrentCulture) + " s";
        }
    }
}
