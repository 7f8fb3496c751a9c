/*
 * Turns a scanned IQXDevice into a scanned-mainframe record, tells which module type strings it
 * supports, and carries a simulator-mode flag.
 */
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    public interface IDrvCommonMFFactory
    {
        DrvQXScannedMF Create(IQXDevice scanResult);
        bool IsSupportedType(string moduleType);
        bool SimulatorMode { get; set; }
    }
}
