/*
 * Linear or logarithmic x axis; the three later names alias Logarithmic.
 */
namespace Perception.Interfaces.Components
{
    public enum SpectralDisplayXAxisStyle
    {
        Linear,
        Logarithmic,
        Log = Logarithmic,
        LogScale = Logarithmic,
        SDXASLogarithmic = Logarithmic
    }
}
