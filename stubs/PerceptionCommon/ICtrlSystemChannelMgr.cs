// Stand-in for the engine's COM type library PerceptionCommon, interface ICtrlSystemChannelMgr: the engine's
// manager of system channels, which hands its clients the recording writer of the running measurement.
namespace PerceptionCommon
{
    public interface ICtrlSystemChannelMgr
    {
        /// <summary>The recording writer (PNRFRecordingWriter.IRWRecording) of the running measurement, or null.</summary>
        object RecordingWriter { get; }

        void Attach(ScmItemType itemType, out int id);
        void Detach(int id);
        void StartMeasurement();
        void StopMeasurement();
        void PauseMeasurement();
        void ContinueMeasurement();
    }
}
