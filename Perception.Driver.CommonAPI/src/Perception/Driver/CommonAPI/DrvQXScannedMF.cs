/*
 * Represents a scanned QuantumX unit that can be rebooted or probed through its device interface.
 * Reboot skips a connected unit unless forced and turns errors into false. IsConnectable tests
 * reachability by connecting and disconnecting, treating any exception as unreachable.
 */
using System;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Win32;

using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// A QuantumX unit found by a scan.
    /// </summary>
    public abstract class DrvQXScannedMF : DrvScannedMF
    {
        protected DrvQXScannedMF(IQXDevice device) : base(device)
        {
        }

        public override bool Reboot(bool bForce)
        {
            // A connected unit is rebooted only when bForce is set; otherwise nothing is sent to
            // the device.
            if (IsConnected && !bForce)
            {
                return false;
            }
            try
            {
                (Device as IQXDevice).Reboot();
                return true;
            }
            catch (Exception e)
            {
                // The exception goes to the assertion hook instead of being rethrown, so callers
                // see only false.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                return false;
            }
        }

        /// <summary>
        /// True when a connection can be opened now; it is closed again at once.
        /// </summary>
        public bool IsConnectable
        {
            get
            {
                try
                {
                    if (!Device.Connect())
                    {
                        return false;
                    }
                    Device.Disconnect();
                    return true;
                }
                catch (Exception)
                {
                    // An exception from either Connect or Disconnect counts as not connectable.
                    return false;
                }
            }
        }
    }
}
