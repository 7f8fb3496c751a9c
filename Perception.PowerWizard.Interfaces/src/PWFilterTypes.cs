/*
 * Filter kinds: Unknown 0, Off 1, Bessel 2, Butterworth 3, then further kinds up to 15. Many names
 * are aliases, so None, Disabled, NoFilter and s_Unfiltered all equal Off (1).
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWFilterTypes
    {
        Unknown,
        Off,
        Bessel,
        Butterworth,
        Default = Unknown,
        None = Off,
        Disabled = Off,
        NoFilter = Off,
        Normal = 4,
        Harmonics = 5,
        CriticallyDamped = 6,
        NotchFilter = 7,
        PWFT_AntiAlias = 13,
        PWFT_Bessel = Bessel,
        PWFT_Custom = 15,
        PWFT_NotSet = Unknown,
        s_Unfiltered = Off,
    }
}
