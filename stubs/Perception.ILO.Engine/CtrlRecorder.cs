// Stand-in for the engine's recorder (COM type library Perception.ILO.Engine): a recorder (acquisition card, module)
// of a mainframe, a group of channels, with its channels as a test or start setting gives the mainframe.
namespace Perception.ILO.Engine
{
    public class CtrlRecorder : Interfaces.ICtrlChannelGroup
    {
        public CtrlRecorder(CtrlMainFrame mainFrame, string name)
        {
            MainFrame = mainFrame;
            Name = name;
            PhysicalName = name;
            Channels = new CtrlChannels(this);
        }

        public string Name { get; set; }

        /// <summary>The recorder's position in its mainframe, from 1; 0 for a recorder of no mainframe list.</summary>
        public int Index { get; internal set; }
        public string PhysicalName { get; private set; }
        public CtrlMainFrame MainFrame { get; private set; }
        public CtrlChannels Channels { get; private set; }

        /// <summary>The timer/counter channels of the recorder, as a test or start setting gives them.</summary>
        public System.Collections.Generic.List<CtrlTimerCounterChannel> TimerCounterChannels { get; } = new System.Collections.Generic.List<CtrlTimerCounterChannel>();

        /// <summary>The group the recorder was added to, or null.</summary>
        public CtrlGroup Group { get; internal set; }
    }
}
