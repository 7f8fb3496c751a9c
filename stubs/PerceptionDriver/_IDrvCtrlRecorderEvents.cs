// Stand-in for the engine's driver type library interface _IDrvCtrlRecorderEvents (PerceptionDriver COM type library): the members the drivers implement.
namespace PerceptionDriver
{
    /// <summary>
    /// Events a recorder raises to the engine.
    /// </summary>
    public interface _IDrvCtrlRecorderEvents
    {
    }
}
