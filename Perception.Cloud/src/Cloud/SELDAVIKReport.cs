/*
 * Holds a report's identity, its upload address, its metadata and a queue of files and folders,
 * and packs that queue into a zip archive. Entries are queued as full paths, either from
 * ToolArguments or through AddFileEntry and AddDirectoryEntry. A separate set marks the folders
 * whose subfolders are packed too. Pack first expands the queue into pairs of source file and
 * entry name and sums their sizes. It then copies each file into the archive while reporting the
 * share of bytes done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Perception.Cloud
{
    /// <summary>
    /// A report for the SELDAVIK Cloud: its id, the address it is uploaded to, its metadata and the files and
    /// folders it packs.
    /// </summary>
    public class SELDAVIKReport
    {
        /// <summary>
        /// Holds the same full path strings as QueuedFiles, so Pack can look them up; a folder
        /// queued without subfolders is absent. ResetEntries clears both collections together.
        /// </summary>
        private readonly HashSet<string> directoriesWithSubdirectories = new HashSet<string>();

        public SELDAVIKReport(ToolArguments arguments)
            : this(arguments.UploadUrl, arguments.ReportId)
        {
            foreach (MetadataEntry entry in arguments.Metadata)
            {
                Metadata.AddMetadata(entry.Key, entry.Value);
            }
            // Each path is classified when the report is built: an existing folder is queued with
            // its subfolders, and anything else, including a path that does not exist, is queued
            // as a file.
            foreach (string path in arguments.Files)
            {
                if (Directory.Exists(path))
                {
                    AddDirectoryEntry(path, true);
                }
                else
                {
                    AddFileEntry(path);
                }
            }
        }

        public SELDAVIKReport(string uploadUrl, string reportIdentifier)
        {
            UploadUrl = uploadUrl;
            ReportIdentifier = reportIdentifier;
        }

        public string ReportIdentifier { get; }

        public string UploadUrl { get; }

        public ReportMetadata Metadata { get; } = new ReportMetadata();

        /// <summary>
        /// Full paths of the queued files and folders.
        /// </summary>
        public List<string> QueuedFiles { get; } = new List<string>();

        public void AddFileEntry(string path)
        {
            // The full path is fixed now, so a relative path is resolved against the current
            // directory at queuing time, not at packing time.
            QueuedFiles.Add(Path.GetFullPath(path));
        }

        public void AddDirectoryEntry(string path, bool includeSubdirectories)
        {
            string fullPath = Path.GetFullPath(path);
            QueuedFiles.Add(fullPath);
            if (includeSubdirectories)
            {
                directoriesWithSubdirectories.Add(fullPath);
            }
        }

        public void ResetEntries()
        {
            QueuedFiles.Clear();
            directoriesWithSubdirectories.Clear();
        }

        /// <summary>
        /// Writes the queued files into a zip file: a file under its name, a folder's files under the folder's
        /// name. Reports the share of bytes packed so far (0-100).
        /// </summary>
        internal void Pack(string zipFile, Action<int> progress)
        {
            var entries = new List<KeyValuePair<string, string>>();
            foreach (string path in QueuedFiles)
            {
                if (Directory.Exists(path))
                {
                    // Trimming the trailing separator makes Path.GetFileName return the folder's
                    // own name and lets Substring skip exactly one separator. For example,
                    // C:\Logs\ becomes C:\Logs, and its file C:\Logs\a\b.txt becomes the entry
                    // Logs/a/b.txt.
                    string root = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    // The lookup uses the untrimmed path, which is the form AddDirectoryEntry
                    // stored.
                    SearchOption option = directoriesWithSubdirectories.Contains(path) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                    foreach (string file in Directory.GetFiles(root, "*", option))
                    {
                        string relative = file.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
                        entries.Add(new KeyValuePair<string, string>(file, Path.GetFileName(root) + "/" + relative));
                    }
                }
                else
                {
                    // A plain file goes to the top level of the archive under its own name.
                    entries.Add(new KeyValuePair<string, string>(path, Path.GetFileName(path)));
                }
            }

            // The total size in bytes is measured once, before any copying, and is the basis of
            // every percentage below.
            long total = entries.Sum(entry => new FileInfo(entry.Key).Length);
            long done = 0;
            var buffer = new byte[81920];
            using (var archive = new ZipArchive(File.Create(zipFile), ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> entry in entries)
                {
                    // FileShare.ReadWrite lets the file be read even while another process still
                    // has it open for writing.
                    using (var source = new FileStream(entry.Key, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var target = archive.CreateEntry(entry.Value).Open())
                    {
                        int read;
                        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            target.Write(buffer, 0, read);
                            done += read;
                            // Example: with 200000 bytes in total, the first 81920-byte buffer
                            // gives 8192000 / 200000 = 40. The zero check keeps an archive of
                            // empty files from dividing by zero.
                            progress(total == 0 ? 100 : (int)(done * 100 / total));
                        }
                    }
                }
            }
            // This comes after the archive is disposed and fully written. It also gives 100 for an
            // empty queue, where the loop never reports.
            progress(100);
        }
    }
}
