// Stand-in for the acquisition engine's COM type library: raised when a source's display colour (OLE colour) changes.
namespace Perception.Interfaces.RTFormulas
{
    public delegate void PrimaryColorChangedDelegate(object sender, uint primaryColor);
}
