// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorGroups with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorGroups
    {
        int Count { get; }
        ISensorGroup this[object NameOrIndex] { get; }
        ISensorGroup CreateGroup(string GroupName, int GroupIndex = -1);
    }
}
