// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the factory that reads TEDS sensors.
namespace Perception.ILO.Engine
{
    public interface ISensorFactory
    {
        CComTedsSensor CreateTedsSensorFromTedFile(string file);
    }
}
