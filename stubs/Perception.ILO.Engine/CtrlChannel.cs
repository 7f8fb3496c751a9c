// Stand-in for the engine's channel (COM type library Perception.ILO.Engine): an input channel of a recorder.
namespace Perception.ILO.Engine
{
    public class CtrlChannel
    {
        public CtrlChannel(CtrlRecorder recorder, string name)
        {
            Recorder = recorder;
            Name = name;
            PhysicalName = name;
        }

        public string Name { get; set; }
        public string PhysicalName { get; private set; }
        public CtrlRecorder Recorder { get; private set; }
        public string DataSourceName { get; set; }
    }
}
