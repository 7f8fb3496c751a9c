// Stand-in for the engine's event channel (COM type library Perception.ILO.Engine): a group of event bits of a recorder.
namespace Perception.ILO.Engine
{
    public class CtrlEventChannel
    {
        public CtrlEventChannel(CtrlRecorder recorder, string name)
        {
            Recorder = recorder;
            Name = name;
            EventBits = new CtrlEventBits(this);
        }

        public CtrlRecorder Recorder { get; private set; }
        public string Name { get; set; }

        /// <summary>The event channel's position in its recorder, from 1.</summary>
        public int Index { get; internal set; }
        public CtrlEventBits EventBits { get; private set; }
    }
}
