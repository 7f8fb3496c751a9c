/*
 * Handles a grant request given on the command line. If the process is not elevated, it relaunches
 * itself with the same arguments under the runas verb and grants nothing itself. Once elevated, it
 * scans the arguments for any containing /GRANT. For each one it takes ownership of the path after
 * the first colon, resets that path's ACLs, then gives Everyone full control by running takeown
 * and icacls. Tool output is only written to the trace.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace Perception.Helpers
{
    /// <summary>
    /// Grants ACL for all file applications for the software.
    /// </summary>
    class AccessGranter : ElevatedCommand
    {
        internal static bool ProcessGrantArgument()
        {
            // Element 0 of GetCommandLineArgs is the program path, so it is passed along to the
            // relaunched copy as an ordinary argument; GrantAccess ignores it unless it happens to
            // contain /GRANT.
            return ProcessGrantArgument(System.Environment.GetCommandLineArgs());
        }

        private static bool ProcessGrantArgument(string[] args)
        {
            // In this branch the return value says only whether the elevated copy started, false
            // if the elevation prompt is refused, not whether any access was granted.
            if (!IsAdministrator())
            {
                // Restart program and run as admin
                return RunElevated(args);
            }

            // Running as administrator, run /grant from this instance

            if (System.Environment.CommandLine.ToUpperInvariant().Contains("/DEBUG"))
            {
                // "/DEBUG" anywhere on the raw command line, in any case, blocks here on a message
                // box so a debugger can be attached before any grant runs.
                MessageBox.Show("Attach debugger to process");
            }

            return GrantAccess(args);
        }

        private static bool GrantAccess(string[] args)
        {
            // True once any argument matched, even if its grant was rejected for lacking a colon.
            // Example: {"app.exe", "/grant:C:\Data"} gives one match and returns true.
            bool doneSomething = false;

            for (int i = 0; i < args.Length; i++)
            {
                // The match is case-insensitive and by substring, so "/Grant:x" qualifies just as
                // "/GRANT:x" does.
                if (args[i].ToUpperInvariant().Contains("/GRANT"))
                {
                    GrantAccess(args[i]);
                    doneSomething = true;
                }
            }

            return doneSomething;
        }

        /// <summary>
        /// Runs the executable hidden with standard output redirected and traces what it prints; it
        /// returns true whatever the exit code.
        /// </summary>
        private static bool RunCommandLineProcess(string command, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(command, arguments);
            startInfo.RedirectStandardOutput = true;
            // UseShellExecute must be false for RedirectStandardOutput to be allowed.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;

            System.Diagnostics.Trace.WriteLine("Command " + startInfo.Arguments);

            var process = Process.Start(startInfo);

            string output;
            // ReadToEnd blocks until the child closes its output, so the first pass of this loop
            // usually reads everything; the read after the loop then picks up any remainder, often
            // empty.
            while (!process.WaitForExit(100))
            {
                output = process.StandardOutput.ReadToEnd();
                Trace.WriteLine(output);
            }

            // Read output rest
            output = process.StandardOutput.ReadToEnd();
            Trace.WriteLine(output);

            return true;
        }

        private static bool GrantAccess(string folderOrRegEntry)
        {
            // Expected shape is "/grant:<path>". Splitting at the first colon keeps later colons
            // in the path, so "/grant:C:\Data" yields "C:\Data". An argument with no colon, or one
            // starting with a colon, is rejected.
            int i = folderOrRegEntry.IndexOf(':');
            if (i > 0)
            {
                // Quotes are stripped so each command below can wrap the path in exactly one pair.
                string file = folderOrRegEntry.Substring(i + 1);
                //remove quotes
                file = file.Replace("\"", "");

                // takeown /f c:\windows\example.dll
                RunCommandLineProcess(
                    @"c:\windows\system32\takeown.exe",
                    " /F \"" + file + "\" /R /A /D Y");

                // icacls c:\windows\example.dll /grant Administrators:F
                RunCommandLineProcess(
                    @"c:\windows\system32\icacls.exe",
                    " \"" + file + "\" /reset /T /C");

                // Runs third, after takeown (/R recursive, /A hands ownership to the
                // Administrators group, /D Y answers prompts yes) and icacls /reset (ACLs replaced
                // by inherited defaults, /T recursive, /C continue on errors). Owning the tree
                // first lets administrators rewrite ACLs they could not change before. This step
                // grants Everyone full control with object and container inheritance across the
                // tree.
                RunCommandLineProcess(
                    @"c:\windows\system32\icacls.exe",
                    " \"" + file + "\" /grant \"Everyone\":(OI)(CI)(F) /T /C");

                return true;
            }
            else
            {
                Trace.WriteLine("No path found in argument");
                return false;
            }
        }
    }
}
