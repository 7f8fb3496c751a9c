/*
 * Wraps a vendor API Device behind the IDevice interface, taking APILockingHelper.Lock around most
 * member bodies and logging each underlying API call and any reported problems. Connect and
 * Disconnect drive the life cycle: a successful Connect rebuilds the status helper and the
 * connector collection, while Disconnect drops the connectors and the cached time-source wrapper.
 * The nested WConnectors creates connector wrappers lazily through GetConnector and caches them by
 * index for as long as that collection lives. Status queries go to a WDeviceStatus built from this
 * instance, and the assignment methods unwrap W-wrappers to their API objects before passing them
 * to the device.
 */
using System; using System.Collections.Generic; using Hbm.Api.Common; using Hbm.Api.Common.Entities; using Hbm.Api.Common.Entities.Channels; using Hbm.Api.Common.Entities.ConnectionInfos; using Hbm.Api.Common.Entities.Connectors; using Hbm.Api.Common.Entities.Problems;
using Perception.CommonApi.APIWrapper.Interfaces; using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces; using Perception.CommonApi.APIWrapper.Helpers; using Perception.CommonApi.APIWrapper.Interfaces.Enums; using Perception.Win32.Helpers; using Perception.Win32;
using Perception.CommonApi.APIWrapper.QuantumX;



namespace Perception.CommonApi.APIWrapper
{
    internal class WDevice : IDevice
    {
        /// <summary>
        /// HRESULT carried by the COMException that Connect throws when the facade reports failure
        /// or problems.
        /// </summary>
        private const int E_CONNECT_FAILED = -2130299381;

        /// <summary>
        /// Null until Connect succeeds and set back to null by Disconnect, so Connectors returns
        /// null while not connected.
        /// </summary>
        private WConnectors m_connectors = null;
        protected ICommonApiFacade m_facade = null;
        protected Device m_device = null;
        private string _UniqueID;
        /// <summary>
        /// Built in the constructor and rebuilt on every successful Connect; the get...Status
        /// methods forward to it.
        /// </summary>
        IDeviceStatus m_status = null;
        /// <summary>
        /// Cached wrapper returned by the TimeSource getter; cleared when the device reports no
        /// time source, or by Disconnect.
        /// </summary>
        ITimeSource m_timeSource = null;


        /// <summary>
        /// Reads the device's unique ID at once, so device must be non-null; connectors stay null
        /// until Connect.
        /// </summary>
        public WDevice(ICommonApiFacade facade, Device device)
        {
            m_facade = facade;
            m_device = device;

            _UniqueID = m_device.GetUniqueID(); Logger.LogAPICall("CALL: Device.GetUniqueID()  ", _UniqueID);
            m_status = new WDeviceStatus(this);
        }

        public virtual string Name
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    String retVal = String.Empty;
                    String apiValue = m_device.Name;
                    retVal += apiValue;
                    Logger.LogAPICall("GET: Device.Name = " + " ", apiValue);
                    return retVal;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    List<Problem> problems = new List<Problem>();
                    // Pushes the new name to the device first, then updates the local Device.Name;
                    // problems from the device call are logged, not thrown.
                    this.apiDevice.SetDeviceName(value, out problems);
                    Logger.LogAPICall("CALL: Device.SetDeviceName() ", value); Logger.LogProblems(problems);
                    m_device.Name = value; Logger.LogAPICall("SET: Device.Name ", value);
                }
            }
        }

        public String FirmwareVersion
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string retVal = m_device.FirmwareVersion;
                    Logger.LogAPICall("GET: Device.FirmwareVersion = ", retVal);
                    return retVal;
                }
            }
        }

        public ITimeSource TimeSource
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    Hbm.Api.Common.Entities.TimeSources.TimeSource timesource = m_device.TimeSource;
                    Logger.LogAPICall("GET: Device.TimeSource = ", timesource);
                    // A wrapper kind is chosen only when none is cached: a PtpTimeSource gets
                    // WPtpTimeSource and any other non-null source gets WAutoTimeSource. A wrapper
                    // already cached is returned unchanged, even if the device's source type
                    // differs from it.
                    if (timesource == null)
                    {
                        m_timeSource = null;
                    }
                    else if ( ( timesource as Hbm.Api.Common.Entities.TimeSources.PtpTimeSource != null ) && ( m_timeSource == null ) )
                    {
                        m_timeSource = new WPtpTimeSource();
                    }
                    else if ( m_timeSource == null )
                    {
                        m_timeSource = new WAutoTimeSource();
                    }
                    return m_timeSource;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_timeSource = value;
                    // value must be a WTimeSource; for any other ITimeSource the cast yields null
                    // and reading m_apiTimeSource throws.
                    m_device.TimeSource = (value as WTimeSource).m_apiTimeSource;
                    Logger.LogAPICall("SET: Device.TimeSource = ", (value as WTimeSource).m_apiTimeSource);
                }
            }
        }

        public String SerialNumber
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string retVal = m_device.SerialNo;
                    Logger.LogAPICall("GET: Device.SerialNo = ", retVal);
                    return retVal;
                }
            }
        }

        public String ModuleType
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string retVal = m_device.Model;
                    Logger.LogAPICall("GET: Device.Model = ", retVal);
                    return retVal;
                }
            }
        }

        public string IpAddress
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Assumes an Ethernet connection: for any other ConnectionInfo type the cast
                    // yields null and reading IpAddress throws.
                    EthernetConnectionInfo connectionInfo = (m_device.ConnectionInfo as EthernetConnectionInfo);
                        Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    string retVal = connectionInfo.IpAddress;
                    Logger.LogAPICall("GET: EthernetConnectionInfo.IpAddress= ", retVal);
                    return retVal;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    // Same Ethernet precondition as the getter.
                    EthernetConnectionInfo connectionInfo = (m_device.ConnectionInfo as EthernetConnectionInfo);
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    connectionInfo.IpAddress = value;
                    Logger.LogAPICall("SET: EthernetConnectionInfo.IpAddress= ", value);
                }
            }
        }

        public int Port
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    EthernetConnectionInfo connectionInfo = (m_device.ConnectionInfo as EthernetConnectionInfo);
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    int retVal = connectionInfo.Port;
                    Logger.LogAPICall("GET: EthernetConnectionInfo.Port = ", retVal);
                    return retVal;
                }
            }
        }

        public string SubNetMask
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Requires connection info of type StreamingConnectionInfo; otherwise the cast
                    // gives null and the read throws.
                    StreamingConnectionInfo connectionInfo = (m_device.ConnectionInfo as StreamingConnectionInfo);
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    string retVal = connectionInfo.SubnetMask;
                    Logger.LogAPICall("GET: StreamingConnectionInfo.SubnetMask = ", retVal);
                    return connectionInfo.SubnetMask; ;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    // Requires EthernetConnectionInfo, as the IpAddress accessors do.
                    EthernetConnectionInfo connectionInfo = (m_device.ConnectionInfo as EthernetConnectionInfo);
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    connectionInfo.SubnetMask = value;
                    Logger.LogAPICall("SET: EthernetConnectionInfo.SubnetMask= ", value);
                }
            }
        }

        public bool UsesDHCP
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    StreamingConnectionInfo connectionInfo = (m_device.ConnectionInfo as StreamingConnectionInfo);
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    // Devices without streaming connection info report false rather than throwing.
                    if (connectionInfo == null)
                    {
                        return false;
                    }
                    else
                    {
                        Hbm.Api.Common.Enums.NetworkSettingsConfiguration config = connectionInfo.NetworkConfiguration;
                        Logger.LogAPICall("GET: StreamingConnectionInfo.NetworkConfiguration = ", config);
                        return (config == Hbm.Api.Common.Enums.NetworkSettingsConfiguration.Dhcp ? true : false);
                    }
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    StreamingConnectionInfo connectionInfo = (m_device.ConnectionInfo as StreamingConnectionInfo);
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    // Non-streaming connections are left untouched.
                    if (connectionInfo == null)
                    {
                        return;
                    }
                    //Network is not actually static, but settings taken form project referencing factory just states static --  DO-NOT-TOUCH-SETTING-EVER-AGAIN 
                    Hbm.Api.Common.Enums.NetworkSettingsConfiguration netsetting = Hbm.Api.Common.Enums.NetworkSettingsConfiguration.StaticIp;
                    // Only true writes a value (Dhcp); false leaves the existing configuration as
                    // it is, and the log line records the StaticIp constant either way.
                    if (value == true)
                    {
                        connectionInfo.NetworkConfiguration = Hbm.Api.Common.Enums.NetworkSettingsConfiguration.Dhcp;
                    }

                    Logger.LogAPICall("SET: StreamingConnectionInfo.NetworkConfiguration = ", netsetting);
                }
            }
        }

        public string UUID
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Queries the device on every read rather than using the ID captured in the
                    // constructor.
                    string retVal = m_device.GetUniqueID();
                    Logger.LogAPICall("CALL: Device.GetUniqueID() ", retVal);
                    return retVal;
                }
            }
        }

        public string GateWay
        {
            get
            {
                // Always empty; the setter takes the lock and ignores the value.
                using (APILockingHelper.Lock) { return string.Empty; }
            }
            set
            {
                using (APILockingHelper.Lock) { }
            }
        }

        public string MacAddress
        {
            get
            {
                // Reports the device unique ID, through UUID, as the MAC address.
                return UUID;
            }
        }
        public IConnectors Connectors
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_connectors;
                }
            }
        }
        /// <summary>
        /// Gives other wrapper classes the API Device, for example the Name setter and
        /// WEnvironment.changeIpAdress.
        /// </summary>
        internal Device apiDevice { get { using (APILockingHelper.Lock) { return m_device; } } }

        public int ConnectorCount
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    int retVal = m_device.Connectors.Count;
                    Logger.LogAPICall("GET: Device.Connectors.Count = ", retVal);
                    return retVal;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    bool retVal = m_device.IsConnected;
                    Logger.LogAPICall("GET: Device.IsConnected = ", retVal);
                    return retVal;
                }
            }
        }


        public bool Connect()
        {
            using (APILockingHelper.Lock)
            {
                try
                {
                    // The connect counts as failed if the facade returns false, or if it reports
                    // any problem even when it returns true; the message carries only the first
                    // problem's text, while all problems are logged.
                    if(!m_facade.Connect(m_device, out List<Problem> problems)  || (problems != null && problems.Count > 0) )
                    {
                        String error = "Connect failed";
                        if(problems != null && problems.Count > 0)
                        {
                            error += string.Format(": {0}", problems[0].Message);
                            Logger.LogProblems(problems);
                        }
                        percLib32.PERC_LOG(error, percLib32.PercLogCategory.ERROR);
                        // The catch below logs this COMException and rethrows it, so callers see
                        // HRESULT E_CONNECT_FAILED.
                        throw new System.Runtime.InteropServices.COMException(error, E_CONNECT_FAILED);
                    }
                    // Each connect gets a fresh status helper and connector collection, so
                    // connector wrappers cached in an earlier session are dropped.
                    m_status = new WDeviceStatus(this);
                    m_connectors = new WConnectors(this);
                    return true;
                }
                catch (System.Runtime.InteropServices.COMException ce)
                {
                    Logger.LogException(ce);
                    throw;
                }
                catch (Exception e)
                {
                    // Any other exception is logged and swallowed, and Connect returns false.
                    Logger.LogException(e);
                }
                return false;
            }
        }

        public void Disconnect()
        {
            using (APILockingHelper.Lock)
            {
                try
                {
                    // Connectors are dropped before the facade call, so they are gone even if it
                    // throws; the time-source cache is cleared only when the facade call returns
                    // normally.
                    m_connectors = null;
                    m_facade.Disconnect(m_device);
                    m_timeSource = null;
                }
                catch (Exception e)
                {
                    // Errors are logged and not rethrown.
                    Logger.LogException(e);
                }
            }
        }
         
        /// <summary>
        /// Takes no lock itself; the WConnectors indexer calls it under the lock after checking the
        /// range. Each call builds a new WConnector, so reuse comes from the WConnectors cache.
        /// </summary>
        IConnector GetConnector(int n)
        {
            Connector conn = m_device.Connectors[n];
            Logger.LogAPICall("GET: Device.Connectors[] = ", n);
            return new WConnector(m_facade, m_device, conn);
        }

        /// <summary>
        /// Rescans and returns the Device whose unique ID matches requestedUniqueID under
        /// String.Compare; if the scan returns null or nothing matches, the currently wrapped
        /// device is returned.
        /// </summary>
        protected Device GetCurrentDevice(string requestedUniqueID)
        {
            List<Device> devices = m_facade.Scan();
            if (devices != null)
            {
                foreach (Device dev in devices)
                {
                    string uniqueID = dev.GetUniqueID();
                    Logger.LogAPICall("CALL: Device.GetUniqueID() = ", uniqueID);
                    if (String.Compare(uniqueID, requestedUniqueID) == 0)
                    {
                        return dev;
                    }
                }
            }
            return m_device;
        }

        /// <summary>
        /// Turns the device LED on, and stopIdentification turns it off; problems are logged, not
        /// thrown, and neither method takes the lock.
        /// </summary>
        public void startIdentification()
        {
            List<Problem> problems = new List<Problem>();
            m_device.FlashLed(Hbm.Api.Common.Enums.LedFlashMode.On, out problems);
            Logger.LogAPICall("CALL: Device.FlashLed() = ", Hbm.Api.Common.Enums.LedFlashMode.On);
            Logger.LogProblems(problems);
        }

        public void stopIdentification()
        {
            List<Problem> problems = new List<Problem>();
            m_device.FlashLed(Hbm.Api.Common.Enums.LedFlashMode.Off, out problems);
            Logger.LogAPICall("CALL: Device.FlashLed() = ", Hbm.Api.Common.Enums.LedFlashMode.Off);
            Logger.LogProblems(problems);
        }

        /// <summary>
        /// Asks the device to apply its time-source settings and returns the API's success flag.
        /// </summary>
        public bool assignTimeSource()
        {
            List<Problem> problems = new List<Problem>();
            bool retVal = m_device.AssignTimeSource(out problems);
            Logger.LogAPICall("CALL: Device.AssignTimeSource() = ");
            Logger.LogProblems(problems);
            return retVal;
        }

        public bool AssignSignal(ISignal signalToAssign)
        {
            List<Problem> problems = new List<Problem>();
            // signalToAssign must be a WSignal.
            bool retVal = m_device.AssignSignal((signalToAssign as WSignal).apiSignal, out problems);
            Logger.LogAPICall("CALL: Device.AssignSignal() = ");
            Logger.LogProblems(problems);
            return retVal;
        }

        public void AssignSensor(IChannel channelToAssign)
        {
            List<Problem> problems = new List<Problem>();
            WChannel channel = (channelToAssign as WChannel);
            bool assignSensorToChannel = true;
            // A QuantumX analog input without a sensor skips sensor assignment, and any other
            // channel gets its sensor assigned first; either way the channel itself is assigned
            // afterwards.
            if (channelToAssign is Hbm.Api.QuantumX.Channels.QuantumXAnalogInChannel)
            {
                Hbm.Api.QuantumX.Channels.QuantumXAnalogInChannel qxch = (channelToAssign as Hbm.Api.QuantumX.Channels.QuantumXAnalogInChannel);
                if (qxch.Sensor == null) assignSensorToChannel = false;
            }
            if (assignSensorToChannel)
            {
                // Exceptions from AssignSensor are swallowed so AssignChannel still runs.
                try
                {
                    m_device.AssignSensor(channel.apiChannel, out problems);
                    Logger.LogAPICall("CALL: Device.AssignSensor() = ");
                }
                catch { }
            }
            // The out argument replaces the problems list, so only AssignChannel's problems reach
            // the log.
            m_device.AssignChannel(channel.apiChannel, out problems);
            Logger.LogAPICall("CALL: Device.AssignChannel() = ");
            Logger.LogProblems(problems);
        }

        public bool AssignConnector(IConnector connectorToAssign)
        {
            List<Problem> problems = new List<Problem>();
            // connectorToAssign must be a WConnector.
            WConnector conn = (connectorToAssign as WConnector);
            bool retVal = m_device.AssignConnector(conn.apiConnector, out problems);
            Logger.LogAPICall("CALL: Device.AssignConnector() = ");
            Logger.LogProblems(problems);
            return retVal;
        }

        public void getPtpTimeSourceQuality(out double offsetInMs, out IPtpTimeSourceQuality quality)
        {
            quality = null;
            string qualityString;
            // Fills offsetInMs from the device; quality stays null when the device returns a null
            // or empty quality string.
            apiDevice.GetTimeSourceQuality(out offsetInMs, out qualityString);
            Logger.LogAPICall("CALL: Device.GetTimeSourceQuality() = ", offsetInMs, qualityString);
            if (!String.IsNullOrEmpty(qualityString))
            {
                quality = new WPtpTimeSourceQuality(qualityString);
            }
        }

 

        public EChannelOverflowValueType getOverFlowStatus(IChannel channel)
        {
            // Uses the WDeviceStatus built at construction or at the latest Connect.
            return m_status.getChannelOverflowStatus(channel);
        }

        public EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector)
        {
             // Always reports INVALID, whatever connector is given.
             return (EConnectorConnectedValueType.PERC_CONNECTOR_CONNECTED_INVALID); //not supported
        }

        public EChannelConnectedValueType getChannelConnectedStatus(IChannel channel)
        {
            return m_status.getChannelConnectedStatus(channel);
        }
        
        public EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector)
        {
            return m_status.getConnectorParamBusyStatus(connector);
        }

        public ETedsValidationValueType getTedsValidationStatus(IChannel channel)
        {
            return m_status.getTedsValidationStatus(channel);
        }

        public bool SetCanChannelActivation(List<IChannel> canChannels, bool activated)
        {
            List<Channel> apiCanChannels = new List<Channel>();
            // Entries that are not WChannel are skipped silently; the log records how many were
            // passed on.
            foreach (IChannel icanch in canChannels)
            {
                WChannel wCanch = (icanch as WChannel);
                if (wCanch != null)
                {
                    apiCanChannels.Add(wCanch.apiChannel);
                }
            }
            List<Problem> problems = new List<Problem>();
            bool retVal = m_device.SetCanChannelActivation(apiCanChannels, activated, out problems);
            Logger.LogAPICall("CALL: Device.SetCanChannelActivation() = ", activated, apiCanChannels.Count);
            Logger.LogProblems(problems);
            return retVal;
        }

        /// <summary>
        /// Indexable connector collection for one connection, created by Connect. Count reads the
        /// device's current connector count on each call, and each index gets one WConnector, built
        /// on first access and reused afterwards.
        /// </summary>
        internal class WConnectors : IConnectors
        {
            WDevice m_device = null;
            Dictionary<int, IConnector> _connectors = new Dictionary<int, IConnector>();

            public WConnectors(WDevice dev)
            {
                m_device = dev;
            }

            public IConnector this[int index]
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        // Out-of-range indexes give null rather than throwing; with Count 4, for
                        // example, index 4 or -1 returns null.
                        if (index < 0 || index >= Count) return null;

                        if (!_connectors.ContainsKey(index))
                        {
                            _connectors[index] = m_device.GetConnector(index);
                        }
                        return _connectors[index];
                    }
                }
            }

            public int Count
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        return m_device.ConnectorCount;
                    }
                }
            }

        }

    }
}
