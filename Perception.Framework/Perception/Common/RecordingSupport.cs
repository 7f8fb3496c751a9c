using Perception.ILO.Engine;

namespace Perception.Common
{
    /// <summary>The recording manager of the process.</summary>
    public static class RecordingSupport
    {
        public static RecordingManager Manager
        {
            get { return RecordingManagerFactory.Create(); }
        }
    }
}
