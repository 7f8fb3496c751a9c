using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.PNRF.Settings;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Merges PNRF recordings (e.g. the files of one recording made on several mainframes) into
    /// one file. Recordings are taken in order of their start times; the earliest gives the
    /// recording info and the first with engine settings gives those. Each mainframe keeps its
    /// administration storage; where several recordings hold the same mainframe, its VNorms and
    /// Linearization streams are concatenated without duplicates and its other elements come from
    /// the earliest recording.
    /// </summary>
    public class PNRFMerge
    {
        private readonly List<string> _files = new List<string>();

        /// <summary>
        /// Whether the recording is kept as a single file. The storage files written here always
        /// hold all mainframes in one file.
        /// </summary>
        public bool SingleFile { get; set; }

        public void Add(string file)
        {
            _files.Add(file);
        }

        /// <summary>
        /// Starts the merge into destination and returns its progress at once.
        /// </summary>
        public IMergeProgress SaveInto(string destination, CancellationToken token)
        {
            MergeProgress progress = new MergeProgress();
            Task.Run(() =>
            {
                bool succeeded = false;
                try
                {
                    succeeded = Save(destination, token, progress);
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.ToString());
                }
                progress.Finish(succeeded);
            });
            return progress;
        }

        private bool Save(string destination, CancellationToken token, MergeProgress progress)
        {
            List<RecordingInfo> sources = _files.Select(f => new RecordingInfo(f))
                                                .Where(r => r.SystemStorage != null)
                                                .OrderBy(r => r.StartTime)
                                                .ToList();
            if (sources.Count == 0)
                return false;

            NSSStorageHelper target = NSSStorageHelper.Create(destination);
            NSSStorageHelper targetSystem = target.CreateStorage(PNRFNames.System);
            CopyElement(sources[0].SystemStorage, targetSystem, PNRFNames.RecordingInfo);
            RecordingInfo withSettings = sources.FirstOrDefault(r => r.SystemStorage.OpenStorage(PNRFNames.Settings) != null);
            if (withSettings != null)
                CopyElement(withSettings.SystemStorage, targetSystem, PNRFNames.Settings);

            Dictionary<string, AdminMerge> admins = new Dictionary<string, AdminMerge>();
            for (int i = 0; i < sources.Count; i++)
            {
                if (token.IsCancellationRequested)
                    return false;
                foreach (MainframeData mainframe in sources[i].GetMainframeData())
                {
                    AdminMerge admin;
                    if (!admins.TryGetValue(mainframe.NetworkName ?? string.Empty, out admin))
                    {
                        string name = mainframe.StorageName;
                        for (int n = 2; targetSystem.ElementNames.Contains(name); n++)
                            name = mainframe.StorageName + " " + n;
                        admin = new AdminMerge(targetSystem.CreateStorage(name));
                        foreach (string element in mainframe.AdminStorage.ElementNames)
                        {
                            if (element != PNRFNames.VNorms && element != PNRFNames.Linearization)
                                CopyElement(mainframe.AdminStorage, admin.Storage, element);
                        }
                        admins.Add(mainframe.NetworkName ?? string.Empty, admin);
                    }
                    admin.VNorms.Concatenate(mainframe.AdminStorage);
                    admin.Linearizations.Concatenate(mainframe.AdminStorage);
                }
                progress.Report((i + 1) * 100 / sources.Count);
            }
            target.Flush();
            return true;
        }

        /// <summary>
        /// Copies a stream, or a storage with all it holds.
        /// </summary>
        private static void CopyElement(NSSStorageHelper source, NSSStorageHelper target, string name)
        {
            NSSStorageHelper storage = source.OpenStorage(name);
            if (storage != null)
            {
                NSSStorageHelper copy = target.CreateStorage(name);
                foreach (string element in storage.ElementNames)
                    CopyElement(storage, copy, element);
                return;
            }
            INSSStream stream = source.OpenStream(name);
            if (stream == null)
                return;
            stream.GetInfo(out string fileBase, out nssFlags flags, out long size, out long timeStamp);
            byte[] data = RecordingInfo.ReadAll(stream);
            byte[] properties = new byte[24];
            stream.GetProperties(out int propertySize, properties);
            INSSStream destination = target.CreateStream(name, flags);
            destination.SetProperties(propertySize, properties);
            int written = 0;
            destination.Write(data, data.Length, ref written);
        }

        private class AdminMerge
        {
            public AdminMerge(NSSStorageHelper storage)
            {
                Storage = storage;
                VNorms = new VNormMerger(storage);
                Linearizations = new LinearizationMerger(storage);
            }

            public NSSStorageHelper Storage { get; private set; }
            public VNormMerger VNorms { get; private set; }
            public LinearizationMerger Linearizations { get; private set; }
        }

        /// <summary>
        /// A mainframe of a recording and its administration storage.
        /// </summary>
        public class MainframeData : IMainframeData
        {
            public MainframeData(string networkName, string ipAddress, string storageName, NSSStorageHelper adminStorage)
            {
                NetworkName = networkName;
                IPAddress = ipAddress;
                StorageName = storageName;
                AdminStorage = adminStorage;
            }

            public string NetworkName { get; private set; }

            public string IPAddress { get; private set; }

            public string StorageName { get; private set; }

            public NSSStorageHelper AdminStorage { get; private set; }
        }

        /// <summary>
        /// Merges the "VNorms" stream. Each element: Int32 byte count, Int32 channel, Double start
        /// time, Double Y0, Double YStep, Boolean valid flag.
        /// </summary>
        internal class VNormMerger : VariableSizeMerger<VNormMerger.VNormElement>
        {
            public VNormMerger(NSSStorageHelper adminStorage)
                : base(adminStorage)
            {
            }

            internal override string StreamName { get { return PNRFNames.VNorms; } }

            internal class VNormElement : MergableElement
            {
                internal bool IsValid { get { return GetBoolean(32); } }
            }
        }
    }
}
