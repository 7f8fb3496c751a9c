using System.Globalization;
using System.Threading;

namespace Perception.Common
{
    /// <summary>The culture the program's user interface uses: the one the program started with.</summary>
    public static class ProgramCulture
    {
        private static CultureInfo s_uiCulture;

        public static CultureInfo UICulture
        {
            get { return s_uiCulture ?? (s_uiCulture = Thread.CurrentThread.CurrentUICulture); }
            set { s_uiCulture = value; }
        }
    }
}
