using Perception.CommonApi.APIWrapper.Interfaces;

using Perception.Driver.CommonAPI;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A mainframe as a scan found it: what it reported then, and the device to reach it.
    /// </summary>
    public abstract class DrvScannedMF
    {
        protected DrvScannedMF(IDevice device)
        {
            Device = device;
            UUID = device.UUID;
            Name = device.Name;
            ModuleType = device.ModuleType;
            FirmwareVersion = device.FirmwareVersion;
            SerialNumber = device.SerialNumber;
            IPAddress = device.IpAddress;
            SubNetMask = device.SubNetMask;
            IPPort = device.Port;
            MACaddress = device.MacAddress;
        }

        public IDevice Device { get; private set; }
        public string UUID { get; private set; }
        public string Name { get; private set; }
        public string ModuleType { get; private set; }
        public string FirmwareVersion { get; private set; }
        public string SerialNumber { get; private set; }
        public string IPAddress { get; private set; }
        public string SubNetMask { get; private set; }
        public int IPPort { get; private set; }
        public string MACaddress { get; private set; }

        /// <summary>
        /// True while a mainframe object of the engine holds the connection.
        /// </summary>
        public bool IsConnected { get; internal set; }

        /// <summary>
        /// Whether this driver can talk to the unit.
        /// </summary>
        public virtual bool Supported
        {
            get { return true; }
        }

        public string GetConnectionXML(string driverID)
        {
            return XMLHelper.CreateConnectionXML(driverID, ModuleType, Name, IPAddress, UUID);
        }

        /// <summary>
        /// The unit's description for the engine: its connection data, serial number and firmware.
        /// </summary>
        public string GetMainframeXML()
        {
            System.Xml.Linq.XElement element = System.Xml.Linq.XElement.Parse(XMLHelper.CreateConnectionXML(string.Empty, ModuleType, Name, IPAddress, UUID));
            element.SetAttributeValue("SerialNumber", SerialNumber ?? string.Empty);
            element.SetAttributeValue("FirmwareVersion", FirmwareVersion ?? string.Empty);
            element.SetAttributeValue("SubnetMask", SubNetMask ?? string.Empty);
            element.SetAttributeValue("Port", IPPort);
            return element.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Restarts the unit; one in use is restarted only when bForce is set. True when the
        /// restart was sent.
        /// </summary>
        public abstract bool Reboot(bool bForce);

        public void StartIdentification()
        {
            Device.startIdentification();
        }

        public void EndIdentification()
        {
            Device.stopIdentification();
        }
    }
}
