/*
 * Shared base for commands that need administrator rights. It checks whether the current Windows
 * identity is in the built-in Administrators role. If not, it can relaunch the current executable
 * with given arguments under the runas verb, which brings up the elevation prompt.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Principal;

namespace Perception.Helpers
{
    /// <summary>
    /// Runs command as administrator
    /// </summary>
    class ElevatedCommand
    {
        internal static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        internal static bool RunElevated(string[] args)
        {

            var processFilename = Process.GetCurrentProcess().MainModule.FileName;

            string arguments = string.Empty;
            foreach (string arg in args)
            {
                // Each argument is wrapped in quotes so paths with spaces survive; quotes inside
                // an argument are not escaped. Example: {"a", "b c"} becomes "a" "b c" after Trim.
                arguments = arguments + " \"" + arg + "\"";
            }
            arguments = arguments.Trim();

            // Restart program and run as admin

            var startInfo = new ProcessStartInfo
                (processFilename, arguments);
            startInfo.Verb = "runas";

            try
            {
                Process.Start(startInfo);
            }
            catch (Win32Exception)
            {
                // Win32Exception is raised, for example, when the user declines the elevation
                // prompt; it is reported as false.
                return false;
            }

            // True means only that the elevated process started; it is not waited for.
            return true;
        }
    }
}
