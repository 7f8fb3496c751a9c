// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the kinds of formula nodes the stand-in keeps.
namespace Perception.ILO.Engine
{
    public enum RTFDBNodeKind
    {
        Function,
        Scalar,
        PhysicalInput,
        Alias,
    }
}
