// Stand-in for the engine's COM type library PerceptionCommon: the interface _ISensorManagerEvents with the members the program uses.
namespace PerceptionCommon
{
    public interface _ISensorManagerEvents
    {
    }
}
