/*
 * Merges a list of PNRF recordings into one destination. The paths are added to a PNRFMerge that
 * is set up with SingleFile, and SaveInto starts the save with a cancellation token and returns a
 * progress object. That object's property changes are routed to OnProgressChanged. Any failure
 * goes to the assertion helper rather than to the caller.
 */
using System;
using System.Collections.Generic;

namespace Perception.AutoMerge
{
    public partial class RecordingsMerger : IDisposable
    {
        #region IDisposable Support
        private bool _disposedValue = false;        // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Setting the flag makes every later call skip this block.
                _disposedValue = true;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since disposal has already
            // been done.
            GC.SuppressFinalize(this);
        }
        #endregion

        public event EventHandler<AutoMergeProgressEventArgs> MergeFinished;
        public RecordingsMerger()
        {            
          
        }

        /// <summary>
        /// Copied into each new merge object when Merge runs, so changing it affects only later
        /// merges.
        /// </summary>
        public bool SingleFile { get; set; }
        public string RecordingName { get; set; }

        /// <summary>
        /// Get a list of PNRF files to be merged into a file.
        /// </summary>
        public void Merge(List<string> files, string destination)
        {
            try
            {
                // SingleFile is set in the initializer, so it is on the merge object before any
                // file is added.
                var mergeFiles = new Perception.PNRF.Merge.PNRFMerge
                {
                    SingleFile = this.SingleFile
                };
                foreach (var f in files)
                {
                    mergeFiles.Add(f);
                }
                var taskToken = new System.Threading.CancellationTokenSource();
                var progress = mergeFiles.SaveInto(destination, taskToken.Token);
                Perception.Core.Property.PropertyChanged.HookPropertyChanged<Perception.PNRF.Merge.IMergeProgress>(progress, new System.ComponentModel.PropertyChangedEventHandler(OnProgressChanged));
                // A completion raised before the hook is told here.
                OnProgressChanged(progress, new System.ComponentModel.PropertyChangedEventArgs(nameof(progress.IsCompleted)));
            }
            catch (Exception e)
            {
                // An exception from building, adding, saving or hooking ends up here instead of
                // propagating out of Merge.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }
    }
}
