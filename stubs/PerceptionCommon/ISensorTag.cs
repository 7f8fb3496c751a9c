// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorTag with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorTag
    {
        string Name { get; }
        string Value { get; set; }
    }
}
