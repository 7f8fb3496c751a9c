// Stand-in for the acquisition engine's driver loading (Perception.ILO.Engine): the engine creates the COM-visible
// configuration monitors (PerceptionDriver.IDrvConfigurationMonitor) of the driver assemblies in Drivers beside the
// program, receives their _IDrvConfigurationMonitorEvents as a COM connection point would (events by name, run on the
// thread that made the system) and polls them for mainframes. Each mainframe a driver reports is configured under its
// name and connected through that driver (DriverMainFrame), and the system lists it among its connected mainframes;
// one the driver reports gone (rebooted) is disconnected until the driver reports it again.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using PerceptionDriver;

namespace Perception.ILO.Engine
{
    internal class StandInDrivers : IDisposable
    {
        public const string DriversFolder = "Drivers";
        private readonly CtrlAcquisitionSystem _system;
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly List<IDrvConfigurationMonitor> _drivers = new List<IDrvConfigurationMonitor>();

        public StandInDrivers(CtrlAcquisitionSystem system)
        {
            _system = system;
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
            var events = new DriverEvents(this, driver);
            foreach (MethodInfo method in typeof(_IDrvConfigurationMonitorEvents).GetMethods())
            {
                EventInfo source = driver.GetType().GetEvent(method.Name);
                if (source != null)
                    source.AddEventHandler(driver, Delegate.CreateDelegate(source.EventHandlerType, events, typeof(DriverEvents).GetMethod(method.Name)));
            }
            _drivers.Add(driver);
            driver.PollForMainframes();
        }

        /// <summary>Configures and connects a mainframe the driver reported, unless one of that name is connected.</summary>
        private void Connect(IDrvConfigurationMonitor driver, string connectionXML, string name)
        {
            var mainFrame = new DriverMainFrame(driver, connectionXML, name, _system.Groups.GroupAll);
            lock (_system.Configuration)
            {
                if (_system.Configuration.All.Any(m => m.Name == name && m.Connected))
                    return;
                _system.Configuration.Add(mainFrame);
            }
            try
            {
                CtrlMainFrame connected;
                mainFrame.Connect(this, null, null, out connected);
                lock (_system.MainFrames)
                    _system.MainFrames.Add(connected);
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Mainframe " + name + " not connected: " + e.Message);
            }
        }

        /// <summary>Disconnects the mainframe a driver reported gone (a reboot); it is connected again when reported back.</summary>
        private void Disconnect(string name)
        {
            CtrlMainFrame mainFrame = _system.MainFrames.FirstOrDefault(m => m.Name == name);
            if (mainFrame == null)
                return;
            mainFrame.Disconnect();
            lock (_system.MainFrames)
                _system.MainFrames.Remove(mainFrame);
        }

        public void Dispose()
        {
            foreach (IDrvConfigurationMonitor driver in _drivers)
                (driver as IDisposable)?.Dispose();
            _drivers.Clear();
        }

        /// <summary>The events of one driver.</summary>
        private class DriverEvents : _IDrvConfigurationMonitorEvents
        {
            private readonly StandInDrivers _owner;
            private readonly IDrvConfigurationMonitor _driver;

            public DriverEvents(StandInDrivers owner, IDrvConfigurationMonitor driver)
            {
                _owner = owner;
                _driver = driver;
            }

            public void NewMainframe(string ConnectionXML, string Name)
            {
                OnEngineThread(() => _owner.Connect(_driver, ConnectionXML, Name));
            }

            public void MainframeDisconnected(string ConnectionXML, string Name)
            {
                OnEngineThread(() => _owner.Disconnect(Name));
            }

            private void OnEngineThread(Action action)
            {
                if (_owner._context == null)
                    action();
                else
                    _owner._context.Post(state => action(), null);
            }

            public void NetworkInformationChanged(string Name, string ConnectionXML, string SubnetMask, string MACAddress, int SampleRate, bool TimeSync)
            {
            }
        }
    }
}
