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

        private readonly List<RmCopyJob> _queued = new List<RmCopyJob>();

        public IList<RmCopyJob> Finished { get { return _finished; } }

        /// <summary>Queues a copy of a recording from an archive folder into the destination folder.</summary>
        public RmCopyJob AddCopyJob(string fileName, RmArchiveFolder archiveFolder, string destination, bool shareResults, bool background, string recordingName)
        {
            var job = new RmCopyJob
            {
                SourceName = fileName,
                SourceLocation = archiveFolder == null ? null : archiveFolder.Path,
                DestinationLocation = destination,
                Background = background,
                RecordingName = recordingName,
            };
            lock (_queued)
                _queued.Add(job);
            return job;
        }

        /// <summary>Runs the queued copies.</summary>
        public void StartCopy()
        {
            List<RmCopyJob> jobs;
            lock (_queued)
            {
                jobs = new List<RmCopyJob>(_queued);
                _queued.Clear();
            }
            foreach (RmCopyJob job in jobs)
                Start(job);
        }

        /// <summary>Copies SourceLocation\SourceName to DestinationLocation\RecordingName, then reports the job.</summary>
        public void Start(RmCopyJob job)
        {
            try
            {
                Directory.CreateDirectory(job.DestinationLocation);
                File.Copy(Path.Combine(job.SourceLocation, job.SourceName), Path.Combine(job.DestinationLocation, job.SourceName), true);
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
