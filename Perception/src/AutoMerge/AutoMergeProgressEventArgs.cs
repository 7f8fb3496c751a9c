/*
 * Event data carrying a merge's file path, its progress object, a recording name and a success
 * flag.
 */
using System;

namespace Perception.AutoMerge
{
    public class AutoMergeProgressEventArgs : EventArgs
    {
        public string AutoMergeFile { get; set; }
        public PNRF.Merge.IMergeProgress Progress { get; set; }
        public string RecordingName { get; set; }
        public bool MergeSucceeded { get; set; }
    }
}
