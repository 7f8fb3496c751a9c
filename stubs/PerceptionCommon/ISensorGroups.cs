// Stand-in for the engine's COM type library PerceptionCommon: the interface ISensorGroups with the members the program uses.
namespace PerceptionCommon
{
    public interface ISensorGroups
    {
        ISensorGroup CreateGroup(string GroupName, int GroupIndex = -1);
    }
}
