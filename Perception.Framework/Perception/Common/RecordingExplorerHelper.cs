using System.IO;
using System.Windows.Forms;
using Perception.ILO.Engine;

namespace Perception.Common
{
    /// <summary>Adds archive folders (where recordings are kept) and chooses the current one.</summary>
    public static class RecordingExplorerHelper
    {
        public static RmArchiveFolder AddArchive(IWin32Window owner)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return null;
                return RecordingSupport.Manager.ArchiveFolders.Add(Path.GetFileName(dialog.SelectedPath), dialog.SelectedPath, RmArchiveFolderType.ftLocal);
            }
        }

        /// <summary>Makes a chosen folder the place new recordings go to.</summary>
        public static string SetCurrentArchive(IWin32Window owner)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = RecordingSupport.Manager.RemoteStorageLocation })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return null;
                RecordingSupport.Manager.RemoteStorageLocation = dialog.SelectedPath;
                return dialog.SelectedPath;
            }
        }

        /// <summary>Makes the folder the place new recordings go to; an empty path clears the choice.</summary>
        public static void SetCurrentArchive(string archivePath)
        {
            RecordingSupport.Manager.RemoteStorageLocation = string.IsNullOrEmpty(archivePath) ? null : archivePath;
        }
    }
}
