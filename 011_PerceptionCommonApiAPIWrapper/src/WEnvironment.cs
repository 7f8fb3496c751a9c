using System.Collections.Generic;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;

using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.QuantumX;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.Win32.Helpers;
using Hbm.Api.QuantumX;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// Entry point for device discovery; builds a wrapper for each device found.
    /// </summary>
    internal class WEnvironment
    {
        ICommonApiFacade _facade = null;
        public WEnvironment(ICommonApiFacade facade)
        {
            _facade = facade;
        }

        public List<IDevice> Scan()
        {
            using (APILockingHelper.Lock)
            {
                List<IDevice> devices = new List<IDevice>();

                try
                {
                    // Any exception during the scan is logged, and whatever devices were wrapped
                    // before it are returned.
                    List<Device> apiDevices = _facade.Scan();
                    foreach (Device d in apiDevices)
                    {
                        // Only QuantumX devices are wrapped. Other devices are logged as
                        // NotImplementedException and left out of the result.
                        if (d is QuantumXDevice)
                        {
                            devices.Add(new WQXDevice(_facade, d));
                        }
                        else
                        {
                            Logger.LogException(new System.NotImplementedException()); // only QX implementation so far
                        }
                    }
                }
                catch (System.Exception e) { Logger.LogException(e); }
                return devices;
            }
        }
    }
}
