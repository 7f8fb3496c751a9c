// Stand-in for the engine's driver type library enum PlazaIdentificationMethod (PerceptionDriver COM type library): the values the drivers use.
namespace PerceptionDriver
{
    public enum PlazaIdentificationMethod
    {
        ePIM_Flash
    }
}
