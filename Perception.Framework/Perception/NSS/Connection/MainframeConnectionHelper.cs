/*
 * At start, walks the acquisition system's configured mainframes, connects each one not yet
 * connected and adds each resulting controller to the system's mainframe list. Callers share one
 * instance through Instance.
 */
using Perception.ILO.Engine;

namespace Perception.NSS.Connection
{
    /// <summary>Connects the configured mainframes of the acquisition system at start.</summary>
    public class MainframeConnectionHelper
    {
        private static readonly MainframeConnectionHelper s_instance = new MainframeConnectionHelper();

        public static MainframeConnectionHelper Instance { get { return s_instance; } }

        public void Start()
        {
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            foreach (CfgMainFrame configured in system.Configuration.All)
            {
                // Entries that report Connected are skipped, so they are not connected a second
                // time.
                if (configured.Connected)
                    continue;
                CtrlMainFrame mainFrame;
                configured.Connect(this, null, null, out mainFrame);
                // When Connect hands back no controller, nothing is added.
                if (mainFrame != null)
                    system.MainFrames.Add(mainFrame);
            }
        }
    }
}
