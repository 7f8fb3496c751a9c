/*
 * Tells whether a file is an ASCII recording and loads it. CanLoadRecording accepts only .asc and
 * .txt, compared case-insensitively, and then reads the first lines to tell the layout.
 * LoadRecording builds an ASCIIRecording without checking again.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Perception.Core.Diagnostics;
using Perception.Recording.Loader.Base;

namespace Perception.Recording.Loader.ASCII
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ASCIIRecordingLoader : DataRecordingLoader, RecordingInterface.IRecordingLoader
    {
        /// <summary>
        /// Returns 50 for a .asc or .txt file whose header one of the readers handles, and 0
        /// otherwise.
        /// </summary>
        public override int CanLoadRecording(string Name)
        {
            string strExtension = Path.GetExtension(Name);
            if (!string.Equals(strExtension, ".asc", StringComparison.CurrentCultureIgnoreCase)
                && !string.Equals(strExtension, ".txt", StringComparison.CurrentCultureIgnoreCase))
                return 0;
            try
            {
                // Opens the file and reads up to seven lines. Any exception, for example from a
                // file that cannot be opened, is reported, and the result is 0.
                if (ASCIIReader.GetASCIIFiletype(Name) != ASCIIFiletype.fiUnknown)
                    return 50;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
            return 0;
        }

        public override string Description
        {
            get { return "ASCII Recording files"; }
        }

        public override string Extension
        {
            get { return "ASC"; }
        }

        public override RecordingInterface.IRecording LoadRecording(string Name)
        {
            // A file of unknown layout gives a recording without recorders.
            return new ASCIIRecording(Name);
        }
    }
}
