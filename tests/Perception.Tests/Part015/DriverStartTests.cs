using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Hbm.Api.Common;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.ILO.Engine;
using Perception.NSS.Connection;
using Xunit;

namespace Perception.Tests.Part015
{
    public class DriverStartTests
    {
        /// <summary>
        /// The build puts the driver into Drivers beside the main program; the engine, as the program's start
        /// creates it, loads it from beside the running program and polls it: the devices of the start setting
        /// become the engine's mainframes.
        /// </summary>
        [Fact]
        public void TheProgramsStartFindsTheDevicesOfTheStartSetting()
        {
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string built = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, "009_Perception", "bin", output.Name, "Drivers", "Perception.Driver.CommonAPI.dll");
            string drivers = Path.Combine(output.FullName, "Drivers");
            Directory.CreateDirectory(drivers);
            File.Copy(built, Path.Combine(drivers, Path.GetFileName(built)), true);
            Environment.SetEnvironmentVariable(DaqEnvironment.DevicesSetting, "MX1609,Left,127.0.0.2,2;MX471,Right,127.0.0.3,1");
            DaqEnvironment.Reset();
            WCommonApiFactory.DestroyInstance();
            CtrlAcquisitionSystemFactory.Reset();
            try
            {
                // What the program kernel's constructor calls first.
                MainframeConnectionHelper.Instance.Start();
                CfgConfiguration configuration = CtrlAcquisitionSystemFactory.Create().Configuration;
                Stopwatch watch = Stopwatch.StartNew();
                while (configuration.Count < 2 && watch.ElapsedMilliseconds < 10000)
                    Thread.Sleep(20);
                Assert.Equal(new[] { "Left", "Right" }, configuration.All.Select(m => m.Name).OrderBy(n => n));
            }
            finally
            {
                CtrlAcquisitionSystemFactory.Create().Dispose();
                CtrlAcquisitionSystemFactory.Reset();
                Environment.SetEnvironmentVariable(DaqEnvironment.DevicesSetting, null);
                DaqEnvironment.Reset();
                Directory.Delete(drivers, true);
            }
        }
    }
}
