/*
 * Keeps up to ten recent paths in a shared list guarded by its own lock; adding moves a path to
 * the front, and reading returns a copy that later adds do not change.
 */
using System.Collections.Generic;

namespace Perception.Win32
{
    /// <summary>The recent files of the program's task bar entry (newest first, without repeats).</summary>
    public static class TaskBar
    {
        private const int MaxRecentFiles = 10;
        private static readonly List<string> s_recentFiles = new List<string>();

        public static IList<string> RecentFiles
        {
            get { lock (s_recentFiles) return s_recentFiles.ToArray(); }
        }

        public static void AddRecentFile(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            lock (s_recentFiles)
            {
                // Any earlier entry for this path, compared without regard to case, is removed
                // first so the path appears once, at the front; the oldest entry drops off when
                // the list grows past ten.
                s_recentFiles.RemoveAll(p => string.Equals(p, path, System.StringComparison.OrdinalIgnoreCase));
                s_recentFiles.Insert(0, path);
                if (s_recentFiles.Count > MaxRecentFiles)
                    s_recentFiles.RemoveAt(s_recentFiles.Count - 1);
            }
        }
    }
}
