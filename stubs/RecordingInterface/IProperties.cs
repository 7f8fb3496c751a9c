// Stand-in for the engine's COM type library RecordingInterface: IProperties, the property set of
// a data source.
namespace RecordingInterface
{
    public interface IProperties
    {
    }
}
