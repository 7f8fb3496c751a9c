/*
 * Adds the running executable to the firewall's allowed applications. Without administrator
 * rights, it first relaunches itself elevated with its original arguments. A "/DEBUG" argument
 * pauses on a message box so a debugger can attach.
 */
using FirewallAPI;
using System.Reflection;
using System.Windows.Forms;

namespace Perception.Helpers
{
    internal class FirewallEnabler : ElevatedCommand
    {
        internal static bool EnableFirewall()
        {
            // Here the result reports only whether the elevated copy started.
            if (!IsAdministrator())
            {
                // Restart program and run as admin
                return RunElevated(System.Environment.GetCommandLineArgs());
            }

            if (System.Environment.CommandLine.ToUpperInvariant().Contains("/DEBUG"))
            {
                MessageBox.Show("Attach debugger to process");
            }

            return Firewall.EnableApplication(Assembly.GetExecutingAssembly().Location);
        }
    }
}
