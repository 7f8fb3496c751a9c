using System;
using System.Collections.Generic;
using Perception.ILO.Engine;

namespace Perception.Tests.Part005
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
