using System.Globalization;
using System.Threading;

namespace Perception.Common
{
    /// <summary>Hands the running program's settings to the libraries.</summary>
    public static class ProgramProvider
    {
        private static readonly CultureInfo s_uiCulture = Thread.CurrentThread.CurrentUICulture;

        /// <summary>Gives the calling thread the program's UI culture.</summary>
        public static void UpdateThreadCulture()
        {
            Thread.CurrentThread.CurrentUICulture = s_uiCulture;
        }
    }
}
