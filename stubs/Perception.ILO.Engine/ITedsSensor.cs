// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a sensor read from TEDS memory or a virtual TEDS file.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public interface ITedsSensor
    {
        int ManufacturerID { get; }
        int ModeNumber { get; }
        long SerialNumber { get; }
        List<CComTedsTemplate> Templates { get; }
    }
}
