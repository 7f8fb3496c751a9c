// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): one property of a TEDS template.
namespace Perception.ILO.Engine
{
    public interface ITedsProperty
    {
        Teds_PropertyType PropertyType { get; }
        object Value { get; set; }
    }
}
