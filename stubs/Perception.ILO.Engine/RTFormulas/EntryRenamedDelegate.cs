// Stand-in for the acquisition engine's COM type library: raised when a source entry gets another name.
namespace Perception.Interfaces.RTFormulas
{
    public delegate void EntryRenamedDelegate(object sender, string newName);
}
