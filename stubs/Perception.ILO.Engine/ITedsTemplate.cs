// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): a template (transducer or calibration block) of a TEDS sensor.
namespace Perception.ILO.Engine
{
    public interface ITedsTemplate
    {
        int TemplateID { get; }
        int ManufacturerID { get; }
        CComTedsProperties Properties { get; }
    }
}
