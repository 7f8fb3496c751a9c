// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorCapability with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorCapability
    {
    }
}
