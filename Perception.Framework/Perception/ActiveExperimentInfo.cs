/*
 * Holds the open recording and, when it is an experiment, its root and system NSS storages. One
 * constructor reads the storages from the recording itself; the other takes them as given.
 * IsValidInfo and CanSave need all three references. Dispose only clears the references, so both
 * properties read false afterwards.
 */
using System;
using Perception.NSS;
using RecordingInterface;

namespace Perception
{
    /// <summary>The experiment (recording with a workbench) open as the active recording, with its storages.</summary>
    public class ActiveExperimentInfo : IDisposable
    {
        public ActiveExperimentInfo(IRecording recording)
        {
            Recording = recording;
            var experiment = recording as IExperiment;
            // A recording that is not an IExperiment has no storages, so both stay null and
            // IsValidInfo is false.
            if (experiment == null)
                return;
            object root, system;
            experiment.GetStorages(out root, out system);
            // GetStorages returns plain objects, and any object that is not an INSSStorage becomes
            // null here.
            StoreRoot = root as INSSStorage;
            StoreSystem = system as INSSStorage;
        }

        public ActiveExperimentInfo(IRecording recording, INSSStorage root, INSSStorage system)
        {
            Recording = recording;
            StoreRoot = root;
            StoreSystem = system;
        }

        public IRecording Recording { get; private set; }
        public INSSStorage StoreRoot { get; private set; }
        public INSSStorage StoreSystem { get; private set; }

        /// <summary>A recording with both storages.</summary>
        public bool IsValidInfo
        {
            get { return Recording != null && StoreRoot != null && StoreSystem != null; }
        }

        /// <summary>Whether the workbench may be saved into the recording.</summary>
        public bool CanSave
        {
            get
            {
                var experiment = Recording as IExperiment;
                // A recording that is not an IExperiment can be saved whenever the info is valid.
                return IsValidInfo && (experiment == null || experiment.CanSave);
            }
        }

        public void Dispose()
        {
            Recording = null;
            StoreRoot = null;
            StoreSystem = null;
        }
    }
}
