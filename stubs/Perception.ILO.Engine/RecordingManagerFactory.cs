// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): hands out the
// process's one recording manager.
namespace Perception.ILO.Engine
{
    public static class RecordingManagerFactory
    {
        private static readonly EngineRecordingManager s_recordingManager = new EngineRecordingManager();

        public static RecordingManager Create()
        {
            return s_recordingManager;
        }
    }
}
