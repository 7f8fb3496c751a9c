using Perception.ILO.Engine;
using Perception.Win32;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Perception.Scripting
{
    /// <summary>
    /// Functions for determining where recording files are due to be saved and copied
    /// </summary>
    public static class FileCopyHelpers
    {
        /// <summary>
        /// Marks a machine-prefixed recording name: the text before it is the machine, the text
        /// after the last "//" is the file name.
        /// </summary>
        internal const string CONST_LOCAL_PATH_ID = ":://";


        /// <summary>
        /// Closes the active recording and waits for the given delay
        /// </summary>
        public static void CloseActiveRecording(String fileName, int nDelay = 1000)
        {
            RecordingManager recordingManager = RecordingManagerFactory.Create();
            if (recordingManager == null)
            {
                percLib32.PERC_ASSERT(false, "Recording Manager is null in CloseActiveRecording", percLib32.PercSeverity.SEV_FATAL);
            }

            // Closes the recording by name, passing "Active" as the second argument.
            recordingManager.OpenRecordings.CloseRecording(fileName, "Active");

            // Allow time for cleanup
            Thread.Sleep(1000);

            // Disposed only after the fixed one-second wait so the close can finish before the
            // manager goes away.
            recordingManager.Dispose();
            recordingManager = null;

            // The caller's extra delay, 1000 ms by default, comes on top of the fixed second, so
            // the default wait is about two seconds.
            Thread.Sleep(nDelay);
        }


        /// <summary>
        /// Returns the recording drive location
        /// </summary>
        public static String GetActiveArchiveLocation()
        {
            RecordingManager recordingManager = RecordingManagerFactory.Create();
            if (recordingManager == null)
            {
                percLib32.PERC_ASSERT(false, "Recording Manager is null in GetActiveArchiveLocation", percLib32.PercSeverity.SEV_FATAL);
            }

            // Read before Dispose, since the manager is not used after disposal.
            String archiveLocation = recordingManager.RemoteStorageLocation;

            recordingManager.Dispose();
            recordingManager = null;

            return archiveLocation;
        }


        /// <summary>
        /// Returns true if the right format of path was found; false othewise
        /// </summary>
        public static bool GetRecordingPath(ref String recordingName)
        {
            String path = String.Empty;

            try
            {
                if (recordingName.Contains(CONST_LOCAL_PATH_ID))
                {
                    int machineEnds = recordingName.IndexOf(CONST_LOCAL_PATH_ID);
                    // For example "PC1:://data.rec" gives "\\PC1\Recordings"; the text after the
                    // marker is dropped here.
                    path = @"\\" + recordingName.Substring(0, machineEnds) + @"\Recordings";
                }
                else
                {
                    // Gives null for a root or null input; any exception returns false and leaves
                    // recordingName unchanged.
                    path = Path.GetDirectoryName(recordingName);
                }
            }
            catch
            {
                return false;
            }

            recordingName = path;
            return true;
        }


        /// <summary>
        /// Returns true if the file path was successfully manipulated
        /// </summary>
        public static bool GetWindowsFullName(ref String recordingName)
        {
            String fullName = recordingName; //Defaults to what's entered

            try
            {
                // Extract full path from the name
                if (recordingName.Contains(CONST_LOCAL_PATH_ID))
                {
                    String windowsPath = recordingName;
                    if (FileCopyHelpers.GetRecordingPath(ref windowsPath)) //Path replaced
                    {
                        // Searches the original name, so "PC1:://data.rec" yields "data.rec" and
                        // the full name "\\PC1\Recordings\data.rec".
                        int valueStarts = recordingName.LastIndexOf("//"); //Note that recordingName is the original
                        String value = recordingName.Substring(valueStarts + 2);
                        fullName = windowsPath + @"\" + value;
                    }
                }
            }
            catch
            {
                return false;
            }

            recordingName = fullName;
            return true;
        }


    }
}
