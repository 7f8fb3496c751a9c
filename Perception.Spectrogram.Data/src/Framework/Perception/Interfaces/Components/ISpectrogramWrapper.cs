/*
 * Declares setting a colour bar matrix and getting the default one.
 */
namespace Perception.Interfaces.Components
{
    public interface ISpectrogramWrapper
    {
            void SetColorbar(double[,] colorbar);
        double[,] GetDefaultColorbar();
    }
}
