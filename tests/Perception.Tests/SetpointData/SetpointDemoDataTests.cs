/*
 * Runs the demo host executable as a child process and checks the two setpoint sets it prints for
 * the /AddSetpointData switch. It also checks that Init, run in this process without the switch,
 * adds no collections. RunDemoHost reads all of standard output, requires exit code zero and
 * returns the non-empty lines, and Value pulls one number out of a printed row.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Perception.SetpointData;
using Xunit;

namespace Perception.Tests.SetpointData
{
    public class SetpointDemoDataTests
    {
        internal static string[] RunDemoHost(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Perception.Tests.SetpointDemoHost.exe");
            // The type Mono.Runtime exists only under Mono; there the exe is handed to the mono
            // launcher, quoted so a path with spaces stays one argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            var start = new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            using (Process process = Process.Start(start))
            {
                // Output is read to the end before the wait, so the child cannot block on a full
                // output pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        private static double Value(string line, string name)
        {
            // Fields are split on '|'. For "Torque=8.7 Nm" and the name Torque, the text after "="
            // up to the first space, 8.7, is parsed in the invariant culture. Single throws if the
            // field is missing or appears twice.
            string field = line.Split('|').Single(f => f.StartsWith(name + "="));
            return double.Parse(field.Substring(name.Length + 1).Split(' ')[0], CultureInfo.InvariantCulture);
        }

        [Fact]
        public void AddSetpointDataSwitchAddsTwoDemoSets()
        {
            string[] lines = RunDemoHost("/AddSetpointData");

            // The output is the first set's header, its rows, the second set's header, then its
            // rows. The first set's rows lie between the two headers, and the second set's rows
            // follow the second header.
            int second = Array.IndexOf(lines, "Active|Setpoints2|Active.SetpointCollections.Setpoints2");
            Assert.Equal("Active|Setpoints1|Active.SetpointCollections.Setpoints1", lines[0]);
            Assert.True(second > 1);
            string[] first = lines.Skip(1).Take(second - 1).ToArray();
            string[] varied = lines.Skip(second + 1).ToArray();
            Assert.Equal(first.Length, varied.Length);
            Assert.Equal("0|Torque=8.709212835 Nm|Speed=249.9918588 RPM|Efficiency=76.83809735 %", first[0]);
            for (int i = 0; i < first.Length; i++)
            {
                Assert.StartsWith(i + "|", varied[i]);
                // Rows are paired by index. Varied torque lies from one below to equal to the
                // first set's torque, and efficiency from three below to two above, each with
                // 0.0001 slack.
                Assert.InRange(Value(varied[i], "Torque") - Value(first[i], "Torque"), -1.0001, 0.0001);
                Assert.InRange(Value(varied[i], "Efficiency") - Value(first[i], "Efficiency"), -3.0001, 2.0001);
            }
        }

        [Fact]
        public void WithoutTheSwitchInitAddsNothing()
        {
            var manager = SetpointsCollectionManager.Instance;
            int before = manager.SetpointsCollections.Count;
            manager.Init();
            Assert.Equal(before, manager.SetpointsCollections.Count);
        }
    }
}
