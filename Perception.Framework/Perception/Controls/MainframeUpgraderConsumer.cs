using System.Windows.Forms;

namespace Perception.Controls
{
    /// <summary>
    /// Consumer of the mainframe firmware upgrader: the upgrader's windows are parented to the form set here.
    /// </summary>
    public class MainframeUpgraderConsumer
    {
        private static readonly MainframeUpgraderConsumer _instance = new MainframeUpgraderConsumer();

        private MainframeUpgraderConsumer()
        {
        }

        public static MainframeUpgraderConsumer Instance { get { return _instance; } }

        public Form Parent { get; private set; }

        public void SetParent(Form parent)
        {
            Parent = parent;
        }
    }
}
