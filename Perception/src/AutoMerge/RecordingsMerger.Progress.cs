/*
 * Tells MergeFinished once when a merge's progress object reports that it is complete.
 */
using System.ComponentModel;
using Perception.PNRF.Merge;

namespace Perception.AutoMerge
{
    public partial class RecordingsMerger
    {
        private int _finishTold;

        /// <summary>Tells MergeFinished once, when the merge has completed (succeeded or not).</summary>
        private void OnProgressChanged(object sender, PropertyChangedEventArgs e)
        {
            var progress = sender as IMergeProgress;
            // Interlocked.Exchange lets only the first completed notification through, even if
            // several arrive at once or on different threads.
            if (progress == null || !progress.IsCompleted || System.Threading.Interlocked.Exchange(ref _finishTold, 1) == 1)
                return;
            Core.Property.PropertyChanged.UnhookPropertyChanged(progress, OnProgressChanged);
            MergeFinished?.Invoke(this, new AutoMergeProgressEventArgs { AutoMergeFile = RecordingName, RecordingName = RecordingName, MergeSucceeded = progress.Succeeded, Progress = progress });
        }
    }
}
