using System;
using System.Diagnostics;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Win32;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Performs recording handling in the Offset Angle Wizard.
    /// </summary>
    public class OffsetAngleRecordingHelper
    {
        /// <summary>
        /// Closes the most recently opened recording, if any.
        /// </summary>
        public static void CloseActiveRecording()
        {
            // Failures are reported and traced but never thrown to the caller.
            try
            {
                RecordingManager recordingmanager = RecordingManagerFactory.Create();
                if (recordingmanager.OpenRecordings.ActiveRecording != null)
                {
                    RmOpenRecording recording = recordingmanager.OpenRecordings.ActiveRecording;
                    if (recording != null)
                    {
                        string recName = recording.FullPath;
                        string recRefName = recording.ReferenceName;
                        // Closing needs both the full path and the reference name, so both are
                        // read before the call.
                        recordingmanager.OpenRecordings.CloseRecording(recName, recRefName);
                        recording = null;
                    }
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceWarning(String.Format("Couldn't close active recording: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Queries the most recently opened recording, if any.
        /// </summary>
        /// <param name="name">The full path to the recording</param>
        /// <param name="refName">The reference name of recording</param>
        /// <returns>True if a recording was active, false otherwise.</returns>
        public static bool GetActiveRecording(out string name, out string refName)
        {
            name = String.Empty;
            refName = String.Empty;
            RecordingManager recordingmanager = RecordingManagerFactory.Create();
            if (recordingmanager.OpenRecordings.ActiveRecording != null)
            {
                RmOpenRecording recording = recordingmanager.OpenRecordings.ActiveRecording;
                if (recording != null)
                {
                    name = recording.FullPath;
                    refName = recording.ReferenceName;
                    recording = null;
                }
            }
            recordingmanager = null;
            // Success depends only on a non-empty path. An active recording with an empty path
            // reports false.
            return string.IsNullOrEmpty(name) == false;
        }

        /// <summary>
        /// Opens the named recording.
        /// </summary>
        /// <param name="name">The full path to the recording to open</param>
        /// <param name="refName">The recording reference name under which to open the recording</param>
        public static void OpenRecording(string name, string refName)
        {
            // A recording file that no longer exists is skipped silently, so restoring a deleted
            // recording is not an error.
            if(System.IO.File.Exists(name) == false)
            {
                // If the recording already is removed, this isn't important.
                return;
            }
            try
            {
                RecordingManager recordingmanager = RecordingManagerFactory.Create();
                RmOpenRecording recording;
                // The opened recording handle is not kept. Open errors are reported and traced,
                // not thrown.
                recordingmanager.OpenRecordings.OpenRecording(name,refName,out recording);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceWarning(String.Format("Couldn't open recording '{0}'.{1}{2}", refName, Environment.NewLine, ex.Message));
            }

        }

        /// <summary>
        /// Gets the path to the most recently selected archive, if any.
        /// </summary>
        /// <returns>The archive path.</returns>
        public static string GetCurrentArchive()
        {
            return RecordingManagerFactory.Create().RemoteStorageLocation;
        }

        /// <summary>
        /// Sets the archive to use. An empty string will clear it.
        /// </summary>
        /// <param name="archivePath">The path to use</param>
        public static void SetCurrentArchive(string archivePath)
        {
            RecordingExplorerHelper.SetCurrentArchive(archivePath);
        }

        /// <summary>
        /// Sets the user recording name and sequencing number for subsequent recordings.
        /// </summary>
        /// <param name="recName">The recording user name</param>
        /// <param name="number">The start number (>= 1)</param>
        public static void SetNextRecordingName(string recName, int number)
        {
            RecordingManagerFactory.Create().SetUserNameAndNumber(recName, number);
        }

        /// <summary>
        /// Queries the next recording name to be used.
        /// </summary>
        /// <param name="recName">The recording user name that will be used</param>
        /// <param name="number">The sequencing number that will be used</param>
        public static void GetNextRecordingName(out string recName, out int number)
        {
            recName = string.Empty;
            // Defaults of an empty name and number 1 are returned if reading the manager throws.
            number = 1;

            try
            {
                RecordingManager recordingmanager = RecordingManagerFactory.Create();
                number = recordingmanager.StartSequenceNumber;
                recName = recordingmanager.RecordingUserName;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceWarning(String.Format("Couldn't get next recording name: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Sets the APAT system to use the temporary local archive for recordings.
        /// </summary>
        public static void SetTempArchive()
        {
            // The folder is created on demand. Unlike ClearTempArchive, a failure to create it is
            // thrown to the caller.
            string tempRecPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dratezo Lorvinia & Drabera\Perception\TempRecordings");
            if (!System.IO.Directory.Exists(tempRecPath))
            {
                System.IO.Directory.CreateDirectory(tempRecPath);
            }
            SetCurrentArchive(tempRecPath);
        }

        /// <summary>
        /// Deletes the offset angle recordings from the temporary local archive.
        /// </summary>
        public static void ClearTempArchive()
        {
            string tempRecPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Dratezo Lorvinia & Drabera\Perception\TempRecordings");
            try
            {
                if (System.IO.Directory.Exists(tempRecPath))
                {
                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(tempRecPath);
                    // Only files matching OffsetAngle*.pnrf are deleted, so other recordings in
                    // the folder are kept. If one deletion fails, the remaining files are left in
                    // place.
                    System.IO.FileInfo[] fileinfo = dir.GetFiles("OffsetAngle*.pnrf");
                    foreach (System.IO.FileInfo fi in fileinfo)
                    {
                        fi.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceWarning(String.Format("Couldn't clear temp archive '{0}'.{1}{2}", tempRecPath, Environment.NewLine, ex.Message));
            }
        }
    }
}
