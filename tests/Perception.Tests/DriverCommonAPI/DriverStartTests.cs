using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Hbm.Api.Common;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.ILO.Engine;
using Perception.NSS.Connection;
using Perception.Sheets.Diagnostics.Status;
using Xunit;

namespace Perception.Tests.DriverCommonAPI
{
    /// <summary>
    /// The tests that put the driver beside the running program and set the devices' start setting: every engine made
    /// meanwhile in this process would connect those devices, so they run alone.
    /// </summary>
    [CollectionDefinition(nameof(DriverStartTests), DisableParallelization = true)]
    [Collection(nameof(DriverStartTests))]
    public class DriverStartTests
    {
        /// <summary>
        /// Puts the built driver into Drivers beside the running program (the test output) and the devices into the
        /// start setting; gives the Drivers folder, to be deleted with the setting when done.
        /// </summary>
        internal static string InstallDriverWithDevices(string devices)
        {
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string built = Path.Combine(Main.MainProgram.BuildFolder(), "Drivers", "Perception.Driver.CommonAPI.dll");
            string drivers = Path.Combine(output.FullName, "Drivers");
            Directory.CreateDirectory(drivers);
            File.Copy(built, Path.Combine(drivers, Path.GetFileName(built)), true);
            Environment.SetEnvironmentVariable(DaqEnvironment.DevicesSetting, devices);
            return drivers;
        }

        /// <summary>
        /// The build puts the driver into Drivers beside the main program; the engine, as the program's start
        /// creates it, loads it from beside the running program and polls it: the devices of the start setting
        /// become the engine's connected mainframes, made and connected through the driver, with the driver's
        /// recorders and channels in the group of all recorders, and with the pool entries the diagnostics sheet lists them by.
        /// </summary>
        [Fact]
        public void TheProgramsStartConnectsTheDevicesOfTheStartSetting()
        {
            string drivers = InstallDriverWithDevices("MX1609,Left,127.0.0.2,2;MX471,Right,127.0.0.3,1");
            DaqEnvironment.Reset();
            WCommonApiFactory.DestroyInstance();
            CtrlAcquisitionSystemFactory.Reset();
            var hardware = new HardwareManager();
            try
            {
                // What the program kernel's constructor calls first.
                MainframeConnectionHelper.Instance.Start();
                CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
                Stopwatch watch = Stopwatch.StartNew();
                while ((system.MainFrames.Count < 2 || system.Groups.GroupAll.Recorders.Count < 3) && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(20);
                Assert.Equal(new[] { "Left", "Right" }, system.MainFrames.Select(m => m.Name).OrderBy(n => n));
                Assert.Equal(new[] { "Left In1", "Left In2", "Right In1" },
                    system.Groups.GroupAll.Recorders.Cast<CtrlRecorder>().SelectMany(r => r.Channels).Select(c => c.Name).OrderBy(n => n));
                hardware.InitHardware();
                Assert.True(hardware.GetMainframe("Left").HasAnyPoolEntries() && hardware.GetMainframe("Right").HasAnyPoolEntries());
            }
            finally
            {
                hardware.Dispose();
                CtrlAcquisitionSystemFactory.Create().Dispose();
                CtrlAcquisitionSystemFactory.Reset();
                Environment.SetEnvironmentVariable(DaqEnvironment.DevicesSetting, null);
                DaqEnvironment.Reset();
                Directory.Delete(drivers, true);
            }
        }
    }
}
