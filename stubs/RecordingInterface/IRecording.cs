// Stand-in for the engine's RecordingInterface.IRecording (COM type library RecordingInterface): a recording file.
using System;

namespace RecordingInterface
{
    public interface IRecording
    {
        string Name { get; }
        string Filename { get; }
        string FullPath { get; }
        DateTime GetUTCTime();
        string GetArchiveFolder();
        void Delete();
    }
}
