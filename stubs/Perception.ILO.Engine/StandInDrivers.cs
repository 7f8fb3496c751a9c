// Stand-in for the acquisition engine's driver loading (Perception.ILO.Engine): the engine creates the COM-visible
// configuration monitors (PerceptionDriver.IDrvConfigurationMonitor) of the driver assemblies in Drivers beside the
// program, receives their _IDrvConfigurationMonitorEvents as a COM connection point would (events by name) and
// polls them for mainframes; each mainframe a driver reports is added to the configuration under its name.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using PerceptionDriver;

namespace Perception.ILO.Engine
{
    internal class StandInDrivers : _IDrvConfigurationMonitorEvents, IDisposable
    {
        public const string DriversFolder = "Drivers";
        private readonly CfgConfiguration _configuration;
        private readonly List<IDrvConfigurationMonitor> _drivers = new List<IDrvConfigurationMonitor>();

        public StandInDrivers(CfgConfiguration configuration)
        {
            _configuration = configuration;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DriversFolder);
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                try
                {
                    foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
                    {
                        if (type.IsClass && !type.IsAbstract && type.GetCustomAttribute<ComVisibleAttribute>()?.Value != false && typeof(IDrvConfigurationMonitor).IsAssignableFrom(type))
                            Start((IDrvConfigurationMonitor)Activator.CreateInstance(type));
                    }
                }
                catch (Exception e)
                {
                    Trace.TraceWarning("Driver " + file + " not loaded: " + e.Message);
                }
            }
        }

        private void Start(IDrvConfigurationMonitor driver)
        {
            foreach (MethodInfo method in typeof(_IDrvConfigurationMonitorEvents).GetMethods())
            {
                EventInfo source = driver.GetType().GetEvent(method.Name);
                if (source != null)
                    source.AddEventHandler(driver, Delegate.CreateDelegate(source.EventHandlerType, this, GetType().GetMethod(method.Name)));
            }
            _drivers.Add(driver);
            driver.PollForMainframes();
        }

        public void NewMainframe(string ConnectionXML, string Name)
        {
            lock (_configuration)
                _configuration.Add(Name);
        }

        public void MainframeDisconnected(string ConnectionXML, string Name)
        {
        }

        public void NetworkInformationChanged(string Name, string ConnectionXML, string SubnetMask, string MACAddress, int SampleRate, bool TimeSync)
        {
        }

        public void Dispose()
        {
            foreach (IDrvConfigurationMonitor driver in _drivers)
                (driver as IDisposable)?.Dispose();
            _drivers.Clear();
        }
    }
}
