// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a TEDS template.
namespace Perception.ILO.Engine
{
    public class CComTedsTemplate : ITedsTemplate
    {
        public int TemplateID { get; set; }
        public int ManufacturerID { get; set; }
        public CComTedsProperties Properties { get; } = new CComTedsProperties();
    }
}
