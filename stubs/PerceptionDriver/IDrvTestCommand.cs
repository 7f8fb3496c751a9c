// Stand-in for the engine's driver type library interface IDrvTestCommand (PerceptionDriver COM type library): the members the drivers implement.
namespace PerceptionDriver
{
    public interface IDrvTestCommand
    {
        object DoTestCommand(PlazaTestCommand eCommand, object Arg1, object Arg2);
        object DoTestCommandEx(PlazaTestCommand eCommand, object Arg1, object Arg2, object Arg3);
        object DoTestDataCommand(PlazaTestDataCommand eCommand, object Arg1);
        object DoDriverTestCommand(PlazaDriverTestCommand eCommand, object Arg1);
    }
}
