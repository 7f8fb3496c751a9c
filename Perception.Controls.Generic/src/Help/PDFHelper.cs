/*
 * Opens PDF files in an external program. One way lets the system choose the program for the file.
 * The other launches a reader executable by name, with command-line arguments for a named
 * destination or a page number. Each public method first checks that the file exists and, if it
 * does not, shows a warning with the full path. StartProcess turns a Win32Exception into false,
 * and its callers then warn that the reader is not installed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Perception.Common;
using Perception.Controls.Generic.Properties;

namespace Perception.Controls.Generic.Help
{
    public class PDFHelper
    {
        private const string ADOBE_READER_PROCESS_NAME = "AcroRd32.exe";
        private const string ADOBE_READER_PROCESS_NAME_NEW = "Acrobat.exe";
        /// <summary>
        /// {0} receives the destination or page and {1} the file path, which is quoted so a path
        /// with spaces stays one argument.
        /// </summary>
        private const string ADOBE_READER_NAMED_DESTINATION_FORMATTER = "/n /A \"nameddest={0}\" \"{1}\"";
        private const string ADOBE_READER_PAGENUMBER_FORMATTER = "/n /A \"page={0}\" \"{1}\"";
        
        public static void OpenPDF_at_NamedDestination(string fileName, string namedDestination)
        {
            if (!File.Exists(fileName))
            {
                ShowFileErrorMessage(fileName);
                return;
            }

            var arguments = string.Format(ADOBE_READER_NAMED_DESTINATION_FORMATTER, namedDestination, fileName);
            OpenPDF(arguments);
        }

        public static void OpenPDF_at_PageNumber(string fileName, int pageNumber)
        {
            if (!File.Exists(fileName))
            {
                ShowFileErrorMessage(fileName);
                return;
            }

            var arguments = string.Format(ADOBE_READER_PAGENUMBER_FORMATTER, pageNumber, fileName);
            OpenPDF(arguments);
        }

        public static void OpenPDFUsingDefaultReader(string fileName)
        {
            if (!File.Exists(fileName))
            {
                ShowFileErrorMessage(fileName);
                return;
            }

            // The PDF path itself is the process file name and no reader is named, so the system
            // decides which program opens it.
            var opened = StartProcess(fileName, string.Empty);
            if (!opened)
                ShowAdobeReaderMessage();
        }
        
        private static void ShowAdobeReaderMessage()
        {
            var message = string.Format(Resources.IDS_ADOBE_READER_NOT_INSTALLED_MESSAGE, Environment.NewLine);
            var caption = Resources.IDS_ADOBE_READER_NOT_INSTALLED_CAPTION;
            PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        private static void ShowFileErrorMessage(string fileName)
        {
            // The absolute path, resolved against the current directory, shows where a relative
            // name was looked for.
            var message = string.Format(Resources.IDS_NO_MANUAL_MESSAGE, Environment.NewLine, Path.GetFullPath(fileName));
            var caption = System.Windows.Forms.Application.ProductName;
            PerceptionMessageBox.Show(null, message, caption, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Returns true once Start succeeds and false only when it throws Win32Exception; any other
        /// exception reaches the caller. Disposing the Process object does not end the started
        /// program.
        /// </summary>
        private static bool StartProcess(string fileName, string arguments)
        {
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.FileName = fileName;
                    process.StartInfo.Arguments = arguments;
                    process.Start();
                    return true;
                }
            }
            catch (Win32Exception)
            {
                return false;
            }
        }

        private static void OpenPDF(string arguments)
        {
            // Tries the older executable name first, then the newer one with the same arguments;
            // the warning appears only when both launches fail.
            var opened = StartProcess(ADOBE_READER_PROCESS_NAME, arguments);
            if (!opened)
            {
                opened = StartProcess(ADOBE_READER_PROCESS_NAME_NEW, arguments);
            }
            if (!opened)
                ShowAdobeReaderMessage();
        }

    }
}
