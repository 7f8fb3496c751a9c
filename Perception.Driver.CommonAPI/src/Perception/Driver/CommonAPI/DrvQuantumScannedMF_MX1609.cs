/*
 * MX1609 record of a scanned QuantumX device that hands the IQXDevice unchanged to DrvQXScannedMF.
 */
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumScannedMF_MX1609 : DrvQXScannedMF
    {
        public DrvQuantumScannedMF_MX1609(IQXDevice device) : base(device)
        {
        }
    }
}
