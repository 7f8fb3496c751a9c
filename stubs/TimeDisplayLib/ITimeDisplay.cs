// Stand-in for the engine's TimeDisplayLib.ITimeDisplay (COM type library TimeDisplayLib): the time display
// component a display sheet holds.
namespace TimeDisplayLib
{
    public interface ITimeDisplay
    {
        string Name { get; }
    }
}
