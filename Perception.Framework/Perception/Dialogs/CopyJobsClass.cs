/*
 * Relays the engine copy jobs' CopyFinished event as its own, with itself as the sender. Dispose
 * unhooks the handler so the engine's job list no longer holds a reference to this object.
 */
using System;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Dialogs
{
    /// <summary>The program's view of the engine's copy jobs: tells of finished copies, on the window given.</summary>
    public class CopyJobsClass : IDisposable
    {
        private RmCopyJobs _copyJobs;

        public CopyJobsClass(Form parentForm, RmCopyJobs copyJobs)
        {
            ParentForm = parentForm;
            _copyJobs = copyJobs;
            if (_copyJobs != null)
                _copyJobs.CopyFinished += OnCopyFinished;
        }

        public Form ParentForm { get; set; }

        public event RmCopyJobHandler CopyFinished;

        private void OnCopyFinished(object sender, RmCopyJob copyJob)
        {
            CopyFinished?.Invoke(this, copyJob);
        }

        public void Dispose()
        {
            // The handler is removed before the reference is dropped. A second Dispose finds null
            // and does nothing.
            if (_copyJobs != null)
                _copyJobs.CopyFinished -= OnCopyFinished;
            _copyJobs = null;
        }
    }
}
