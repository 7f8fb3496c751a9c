// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): CtrlChannel, a
// channel of a recorder and the data source it feeds.
namespace Perception.ILO.Engine
{
    public class CtrlChannel
    {
        public string DataSourceName { get; set; }
    }
}
