/*
 * Generic record of a scanned QuantumX device that hands the IQXDevice unchanged to
 * DrvQXScannedMF.
 */
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    public class DrvQuantumScannedMF_Generic : DrvQXScannedMF
    {
        public DrvQuantumScannedMF_Generic(IQXDevice device) : base(device)
        {
        }
    }
}
