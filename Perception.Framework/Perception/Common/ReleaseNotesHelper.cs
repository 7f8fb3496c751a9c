using System.IO;
using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>Where the release notes are: the ReleaseNotes folder beside the program.</summary>
    public static class ReleaseNotesHelper
    {
        public static string GetReleaseNotesFileLocation()
        {
            return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ReleaseNotes");
        }
    }
}
