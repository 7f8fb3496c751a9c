// Stand-in for the engine's driver type library enum PlazaEntryEnabled (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaEntryEnabled
    {
        PALZA_ENTRY_ENABLED
    }
}
