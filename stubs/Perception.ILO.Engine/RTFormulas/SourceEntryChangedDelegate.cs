// Stand-in for the acquisition engine's COM type library: raised when a source entry points at another source.
namespace Perception.Interfaces.RTFormulas
{
    public delegate void SourceEntryChangedDelegate(object sender);
}
