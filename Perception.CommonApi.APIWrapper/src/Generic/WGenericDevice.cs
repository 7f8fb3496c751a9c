/*
 * Wraps a device that has no more specific wrapper, passing the facade and vendor device unchanged
 * to the WDevice base constructor.
 */
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;
using Perception.CommonApi.APIWrapper.Interfaces;
using Hbm.Api.Common;

namespace Perception.CommonApi.APIWrapper.Generic
{
    internal class WGenericDevice : WDevice
    {
        public WGenericDevice(ICommonApiFacade facade, Hbm.Api.Common.Entities.Device device) : base(facade, device)
        {

        }
    }
}
