using System.Windows;

using DevExpress.Xpf.Core;

using Perception.Core.Binding;

namespace Perception.Controls.Generic.Helpers
{
    public class Theming
    {
        /// <summary>
        /// Disables theming. Disables all Devexpress theming
        /// </summary>
        public static void Disable()
        {
            // Control coloring from Devexpress theme can be switched off by setting this flag (for WPF and Win32/MFC applications).
            if (ApplicationThemeHelper.UseLegacyDefaultTheme == false)
            {
                // The flag is only ever set to true here, so repeated calls leave it unchanged.
                ApplicationThemeHelper.UseLegacyDefaultTheme = true;
            }
        }

        /// <summary>
        /// Does nothing; calling it has no effect.
        /// </summary>
        public static void LoadResourceDictionaries()
        {

        }
    }
}
