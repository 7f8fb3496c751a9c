// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a mainframe a driver reported.
// Connecting it makes the driver's own mainframe (IDrvConfigurationMonitor.GetMainframe with the connection XML the
// driver reported) and connects that. The mainframe then has a recorder for each recorder of the driver's mainframe
// ("Recorder A", "Recorder B", ...), each with a channel for each channel of the driver's recorder, named and enabled
// as that channel reports; the recorders join the group of all recorders while connected. The data pool gets the
// mainframe's system status as the driver's mainframe reports it: "Hardware.<mainframe>.System.Recorders". A reboot
// is handed to the driver.
using System.Xml.Linq;
using DataSrcManager;
using PerceptionDriver;

namespace Perception.ILO.Engine
{
    internal class DriverMainFrame : StandInMainFrame
    {
        private readonly IDrvConfigurationMonitor _driver;
        private readonly string _connectionXML;
        private readonly CtrlGroup _groupAll;
        private IDrvCtrlMainFrame _driverMainFrame;

        public DriverMainFrame(IDrvConfigurationMonitor driver, string connectionXML, string name, CtrlGroup groupAll)
            : base(name)
        {
            _driver = driver;
            _connectionXML = connectionXML;
            _groupAll = groupAll;
            Type = (string)XElement.Parse(connectionXML).Attribute("Type") ?? string.Empty;
        }

        public override void Connect(object owner, object connectionInfo, object progress, out CtrlMainFrame mainFrame)
        {
            _driver.GetMainframe(_connectionXML, out _driverMainFrame);
            _driverMainFrame.Connect();
            if (Recorders.Count == 0)
            {
                for (int i = 0; i < _driverMainFrame.RecorderCount; i++)
                {
                    // The driver's recorders and channels are reached late-bound, as through their dispatch interfaces.
                    dynamic driverRecorder = _driverMainFrame.GetRecorder(i);
                    CtrlRecorder recorder = Recorders.Add("Recorder " + (char)('A' + i));
                    foreach (dynamic driverChannel in driverRecorder.Channels)
                    {
                        dynamic settings = driverChannel.GetCommonSettings();
                        recorder.Channels.Add((string)settings.Name.Value).Enabled = (bool)settings.Enabled.Value;
                    }
                }
                Publish("System.Recorders", _driverMainFrame.RecorderCount);
            }
            // Devices reported at once connect on threads of their own: one adds its recorders to the group at a time.
            lock (_groupAll)
                foreach (CtrlRecorder recorder in Recorders)
                    _groupAll.Recorders.Add(recorder);
            base.Connect(owner, connectionInfo, progress, out mainFrame);
        }

        public override void Disconnect()
        {
            lock (_groupAll)
                foreach (CtrlRecorder recorder in Recorders)
                    _groupAll.Recorders.Remove(recorder);
            _driverMainFrame?.Disconnect();
            base.Disconnect();
        }

        /// <summary>The driver restarts its mainframe, named by the connection XML it reported.</summary>
        public override void Reboot()
        {
            _driver.Reboot(_connectionXML, string.Empty);
        }

        private void Publish(string reading, double value)
        {
            DataManager pool = new DataManagerClass();
            string name = "Hardware." + Name + "." + reading;
            pool.MakeValidName(ref name, DataManagerValidateName.Normal);
            pool.PoolEntries[name].DataSource = new PoolValueSource(name, value);
            pool.PoolEntries.Add(name, PoolEntryType.PoolEntry_NonCyclic);
        }
    }
}
