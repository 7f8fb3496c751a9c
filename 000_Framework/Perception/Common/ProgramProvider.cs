using System.Globalization;
using System.Threading;

namespace Perception.Common
{
    /// <summary>
    /// Hands the running program to the parts; the program registers itself here at its start.
    /// </summary>
    public static class ProgramProvider
    {
        private static readonly CultureInfo s_uiCulture = Thread.CurrentThread.CurrentUICulture;

        public static IProgram Program { get; set; }

        /// <summary>Gives the calling thread the program's UI culture.</summary>
        public static void UpdateThreadCulture()
        {
            Thread.CurrentThread.CurrentUICulture = s_uiCulture;
        }
    }
}
