// Stand-in for the engine's COM type library (Perception.ILO.Engine): the enumeration AmpReadOutConversionFormat with the members the program uses.
namespace Perception.ILO.Engine
{
    public enum AmpReadOutConversionFormat
    {
        eDevConversionFormat_Freuqency = 1,
    }
}
