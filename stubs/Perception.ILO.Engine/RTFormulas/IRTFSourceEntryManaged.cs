// Stand-in for the acquisition engine's COM type library: a named entry of the source table, pointing at a source.
namespace Perception.Interfaces.RTFormulas
{
    public interface IRTFSourceEntryManaged
    {
        string Name { get; }
        IRTFSourceManaged Source { get; }
        event EntryRenamedDelegate EntryRenamed;
        event SourceEntryChangedDelegate SourceChanged;
    }
}
