/*
 * MX1609 QuantumX mainframe that hands its monitor and scanned-mainframe record straight to
 * DrvQXMainframe.
 */
using System.Runtime.InteropServices;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated for COM, only the implemented
    /// ones.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class DrvQuantumMainframe_MX1609 : DrvQXMainframe
    {
        public DrvQuantumMainframe_MX1609(ConfigurationMonitorBase monitor, DrvQXScannedMF scannedMF) : base(monitor, scannedMF)
        {
        }
    }
}
