// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorTags with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorTags
    {
        void Add(string Name, string Value);
    }
}
