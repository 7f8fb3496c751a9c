using System;
using System.Globalization;
using System.Linq;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.SetpointData;
using Perception.SetpointData.Interfaces;

namespace Perception.Tests.SetpointDemoHost
{
    /// <summary>
    /// Initialises the setpoint manager as the program does at its start and prints each set:
    /// "collection|set|data source", then one line per setpoint "time|name=value unit|...".
    /// With the first argument "powerwizard" it instead prints the class name of each channel of a new
    /// Power Wizard setup's hardware, one per line.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "powerwizard")
            {
                using (var setup = new PowerWizardSetup(PWTemplateType.NewGenSymCXT))
                    foreach (IPWChannel channel in ((IPWSetup)setup).PowerWizardHardwareManager.Channels)
                        Console.WriteLine(channel.GetType().Name);
                return 0;
            }
            ISetpointsCollectionManager manager = SetpointsCollectionManager.Instance;
            manager.Init();
            foreach (ISetpointsCollection collection in manager.SetpointsCollections)
            {
                foreach (ISetpoints set in collection.Setpoints)
                {
                    Console.WriteLine("{0}|{1}|{2}", collection.ReferenceName, set.Name, set.DataSourceName);
                    foreach (ISetpoint setpoint in set.Setpoints)
                        Console.WriteLine(string.Join("|", new[] { setpoint.Time.ToString("R", CultureInfo.InvariantCulture) }
                            .Concat(setpoint.Values.Select(v => v.Name + "=" + v.Value.ToString("R", CultureInfo.InvariantCulture) + " " + v.Unit))));
                }
            }
            return 0;
        }
    }
}
