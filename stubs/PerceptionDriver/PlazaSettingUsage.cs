// Stand-in for the engine's driver type library enum PlazaSettingUsage (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaSettingUsage
    {
        PALZA_SETTING_INVALID,
        PALZA_SETTING_FIXED,
        PlazaSettingUsage_Unsupported
    }
}
