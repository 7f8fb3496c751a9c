// Stand-in for the engine's file copy jobs (COM type library Perception.ILO.Engine): copies a recording from a
// source folder to a destination folder and reports the finished job.
using System.Collections.Generic;
using System.IO;

namespace Perception.ILO.Engine
{
    public class RmCopyJob
    {
        public bool Background { get; set; }
        public string SourceName { get; set; }
        public string RecordingName { get; set; }
        public string SourceLocation { get; set; }
        public string DestinationLocation { get; set; }
        public bool Succeeded { get; internal set; }
    }

    public class RmCopyJobs
    {
        private readonly List<RmCopyJob> _finished = new List<RmCopyJob>();

        public event RmCopyJobHandler CopyFinished;

        public IList<RmCopyJob> Finished { get { return _finished; } }

        /// <summary>Copies SourceLocation\SourceName to DestinationLocation\RecordingName, then reports the job.</summary>
        public void Start(RmCopyJob job)
        {
            try
            {
                Directory.CreateDirectory(job.DestinationLocation);
                File.Copy(Path.Combine(job.SourceLocation, job.SourceName), Path.Combine(job.DestinationLocation, job.RecordingName), true);
                job.Succeeded = true;
            }
            catch (IOException)
            {
                job.Succeeded = false;
            }
            _finished.Add(job);
            CopyFinished?.Invoke(this, job);
        }
    }
}
