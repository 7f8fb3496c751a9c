// Stand-in for the engine's connected mainframe list (COM type library Perception.ILO.Engine).
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlMainFrames : IEnumerable<CtrlMainFrame>
    {
        private readonly List<CtrlMainFrame> _mainFrames = new List<CtrlMainFrame>();

        public int Count { get { return _mainFrames.Count; } }

        public delegate void MainFrameConnectedDelegate(object sender, CtrlMainFrame MainFrame);
        public delegate void MainFrameDisconnectedDelegate(object sender, CtrlMainFrame MainFrame);

        public event MainFrameConnectedDelegate MainFrameConnected;
        public event MainFrameDisconnectedDelegate MainFrameDisconnected;

        public void Add(CtrlMainFrame mainFrame)
        {
            _mainFrames.Add(mainFrame);
            MainFrameConnected?.Invoke(this, mainFrame);
        }

        public void Remove(CtrlMainFrame mainFrame)
        {
            if (_mainFrames.Remove(mainFrame))
                MainFrameDisconnected?.Invoke(this, mainFrame);
        }

        public IEnumerator<CtrlMainFrame> GetEnumerator()
        {
            return _mainFrames.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
