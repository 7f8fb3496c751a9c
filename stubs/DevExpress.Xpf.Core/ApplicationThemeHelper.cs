// Stand-in for DevExpress.Xpf.Core.ApplicationThemeHelper (DevExpress.Xpf.Core library): whether WPF views use the
// legacy default theme. Plain WPF has one theme, so the switch is only kept.
namespace DevExpress.Xpf.Core
{
    public static class ApplicationThemeHelper
    {
        public static bool UseLegacyDefaultTheme { get; set; }
    }
}
