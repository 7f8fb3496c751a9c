// Stand-in for the vendor device API type DeviceFeatures (Hbm.Api.Common): only the members the API wrapper calls; devices, channels and values are what a test or a start setting gives it.
namespace Hbm.Api.Common.Entities.Devices
{
    /// <summary>
    /// Device functions beyond the common ones.
    /// </summary>
    public class DeviceFeatures
    {
        private readonly Device m_device;

        public DeviceFeatures(Device device)
        {
            m_device = device;
        }

        /// <summary>
        /// The device restarts: it drops the connection and counts the restart.
        /// </summary>
        public void Reboot()
        {
            m_device.IsConnected = false;
            m_device.RebootCount++;
        }
    }
}
