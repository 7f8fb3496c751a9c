/*
 * QuantumX mainframe that passes its monitor and scanned-mainframe record unchanged to
 * DrvQXMainframe.
 */
using System.Runtime.InteropServices;
using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients see only the interfaces this class implements.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class DrvQuantumMainframe_Generic : DrvQXMainframe
    {
        public DrvQuantumMainframe_Generic(ConfigurationMonitorBase monitor, DrvQXScannedMF scannedMF) : base(monitor, scannedMF)
        {
        }
    }
}
