/*
 * Declares a filtering strategy whose single member is Reset.
 */
namespace Perception.Interfaces.Components
{
    public interface IFilteringStrategy
    {
            void Reset();
    }
}
