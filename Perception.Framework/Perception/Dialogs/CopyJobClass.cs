using System.IO;
using Perception.Common;
using Perception.ILO.Engine;

namespace Perception.Dialogs
{
    /// <summary>Checks on single copy jobs.</summary>
    public static class CopyJobClass
    {
        /// <summary>Tells when a copied recording came in several files (a split recording): returns true then.</summary>
        public static bool CheckAndWarnMultiFile(RmCopyJob copyJob)
        {
            if (copyJob == null || !Directory.Exists(copyJob.DestinationLocation))
                return false;
            string baseName = RecordingSupport.Manager.GetSplitRecordingBaseName(Path.GetFileNameWithoutExtension(copyJob.RecordingName));
            int parts = Directory.GetFiles(copyJob.DestinationLocation, baseName + "*").Length;
            if (parts > 1)
                NotificationManager.Instance.AddNotification(string.Format("{0} came in {1} files.", copyJob.RecordingName, parts));
            return parts > 1;
        }
    }
}
