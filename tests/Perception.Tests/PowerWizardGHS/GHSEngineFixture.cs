using System;
using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.Tests.PowerWizardGHS
{
    /// <summary>
    /// Mainframes of the engine stand-in that a test connects to the acquisition system, removed again on dispose.
    /// </summary>
    internal sealed class GHSEngineFixture : IDisposable
    {
        private readonly List<CtrlMainFrame> _mainFrames = new List<CtrlMainFrame>();

        public GHSEngineFixture()
        {
            // The program's kernel connects every configured mainframe when it is first made: made before the
            // fixture's mainframes, it can't bring them back once they are removed.
            GC.KeepAlive(GlobalManager.Instance);
        }

        public CtrlMainFrame AddMainframe(string name)
        {
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            CtrlMainFrame mainFrame;
            system.Configuration.Add(name).Connect(null, null, null, out mainFrame);
            system.MainFrames.Add(mainFrame);
            _mainFrames.Add(mainFrame);
            return mainFrame;
        }

        /// <summary>A recorder "A" of part number PN_M003 on the mainframe: 6 voltage inputs, 2 timer/counters, 12 event bits.</summary>
        public static CtrlRecorder AddM003Recorder(CtrlMainFrame mainFrame)
        {
            CtrlRecorder recorder = mainFrame.Recorders.Add("A");
            recorder.RecorderPartNumberEnum = CtrlRecorderPartNumberType.PN_M003;
            for (int n = 1; n <= 6; n++)
                recorder.Channels.Add("A0" + n).AmplifierType = PerceptionCommon.AmplifierType.AmplifierType_V;
            recorder.TimerCounterChannels.Add("T01");
            recorder.TimerCounterChannels.Add("T02");
            CtrlEventChannel events = recorder.EventChannels.Add("Events");
            for (int n = 1; n <= 12; n++)
                events.EventBits.Add("E" + n);
            return recorder;
        }

        public void Dispose()
        {
            foreach (CtrlMainFrame mainFrame in _mainFrames)
            {
                CtrlAcquisitionSystemFactory.Create().MainFrames.Remove(mainFrame);
                mainFrame.Disconnect();
            }
        }
    }
}
