// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a TEDS sensor with its templates.
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CComTedsSensor : ITedsSensor
    {
        public int ManufacturerID { get; set; }
        public int ModeNumber { get; set; }
        public long SerialNumber { get; set; }
        public List<CComTedsTemplate> Templates { get; } = new List<CComTedsTemplate>();
    }
}
