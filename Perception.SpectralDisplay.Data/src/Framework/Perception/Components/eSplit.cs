/*
 * Split direction: none, horizontal or vertical; None is the default value, since it is first.
 */
namespace Perception.Components
{
    public enum eSplit
    {
        None,
        Horizontal,
        Vertical
    }
}
