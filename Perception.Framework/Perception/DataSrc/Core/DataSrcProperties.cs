using RecordingInterface;

namespace Perception.DataSrc.Core
{
    /// <summary>
    /// The property set a managed data source shows to the engine.
    /// </summary>
    public class DataSrcProperties : IProperties
    {
    }
}
