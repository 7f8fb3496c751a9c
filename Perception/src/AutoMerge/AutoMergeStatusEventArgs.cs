using System;

namespace Perception.AutoMerge
{
    /// <summary>A change of a recording's auto merge status, with the recording's start time.</summary>
    public class AutoMergeStatusEventArgs : EventArgs
    {
        public AutoMergeStatusEventArgs(string recording, AutoMergeStatus status, string time)
        {
            Recording = recording;
            Status = status;
            Time = time;
        }

        public string Recording { get; private set; }
        public AutoMergeStatus Status { get; private set; }
        public string Time { get; private set; }
    }
}
